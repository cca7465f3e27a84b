/*
 * Turns a template such as "IMG_[%order 6]_[%auto_count 3,1]" into text by swapping each
 * placeholder for a value taken from the public fields. FromString first rewrites older bracket
 * forms, then GetIDAndValue peels one part at a time from the front, and each part's type and
 * parameter go into two parallel lists. InitAutoCounts then sets up one counter per auto_count
 * part, and Build walks the lists and joins free text with field values. FromString must run
 * before Build, because Build reads only those lists and counters. BuildSample fills the fields
 * with localized sample values first, while BuildTemplate renders whatever the fields already
 * hold.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
    public class DynamicTextSampleBuilder
    {
        /// <summary>
        /// Placeholder names as they appear after the "[%" prefix. GetTypeFromString matches them
        /// exactly and is case-sensitive, so "Day" is not recognized and stays as free text.
        /// </summary>
        public const string DT_FOLDER = "folder";
        public const string DT_COPIES = "copies";
        public const string DT_DAY = "day";
        public const string DT_MONTH = "month";
        public const string DT_YEAR = "year";
        public const string DT_HOUR = "hour";
        public const string DT_MINUTE = "minute";
        public const string DT_SECOND = "second";
        public const string DT_FRONTIERSCANNERCODE = "frontier_code";
        public const string DT_COPYRIGHT = "copyright";
        public const string DT_FILENAME = "filename";
        /// <summary>
        /// Single-letter aliases like this one (and "s", "o") resolve to the same part type as the
        /// full name, but only when written inside the prefix and suffix, e.g. "[%f]".
        /// </summary>
        public const string DT_FILENAME_VER4 = "f";
        public const string DT_SHORTFILENAME = "sfilename";
        public const string DT_SHORTFILENAME_VER4 = "s";
        public const string DT_ORIGFILENAME = "orig_filename";
        public const string DT_SHORTORIGFILENAME = "sorig_filename";
        public const string DT_ORDERNUMBER = "order";
        public const string DT_ORDERNUMBER_VER4 = "o";
        /// <summary>
        /// Bracketed forms such as this one and the four dates below are not parsed directly;
        /// BackwordCompatibility rewrites them to the "[%name]" form before parsing.
        /// </summary>
        public const string DT_ORDERNUMBER_VER4_CS = "[order_number]";
        public const string DT_ORDERCOMMENTS = "comment";
        public const string DT_JOBNUMBER = "job";
        public const string DT_DATE1 = "d-m-y";
        public const string DT_DATE2 = "m-d-y";
        public const string DT_DATE3 = "d/m/y";
        public const string DT_DATE4 = "m/d/y";
        public const string DT_DATE1_VER4 = "[d-m-y]";
        public const string DT_DATE2_VER4 = "[m-d-y]";
        public const string DT_DATE3_VER4 = "[d/m/y]";
        public const string DT_DATE4_VER4 = "[m/d/y]";
        public const string DT_EXPOSUREDATE = "exdate";
        public const string DT_PHOTOLABNAME = "lab_name";
        public const string DT_PHOTOLABPHONE = "lab_phone";
        public const string DT_PHOTOLABEMAIL = "lab_email";
        public const string DT_PHOTOLABFTP = "lab_ftp";
        public const string DT_PHOTOGRAPHERNAME = "phr_name";
        public const string DT_PHOTOGRAPHERADDRESS = "phr_address";
        public const string DT_PHOTOGRAPHERGROUP = "phr_group";
        public const string DT_PHOTOGRAPHERCODE = "phr_code";
        public const string DT_PHOTOGRAPHERPHONE = "phr_phone";
        public const string DT_PHOTOGRAPHEREMAIL = "phr_email";
        public const string DT_PHOTOGRAPHERECOMPANY = "phr_company";
        public const string DT_AUTOCOUNT = "auto_count";
        public const string DT_IMGCOMMENT = "img_comment";
        public const string DT_SEGMENTSCHOOLNAME = "school_name";
        public const string DT_SEGMENTCLASSNAME = "class_name";
        public const string DT_SEGMENTPERSONFNAME = "person_fname";
        public const string DT_SEGMENTPERSONLNAME = "person_lname";
        public const string DT_SEGMENTPERSONID = "person_id";
        public const string DT_SEGMENTSCHOOLDATA = "school_data";
        public const string DT_SEGMENTCLASSDATA = "class_data";
        public const string DT_SEGMENTPERSONDATA = "person_data";
        public const string DT_COUNTER_VER4 = "[counter]";
        /// <summary>
        /// Though private, this name is still recognized by GetTypeFromString, and Build renders it
        /// as fixed text that does not depend on any field.
        /// </summary>
        private const string DT_COLOR_CORRECTIONS = "color_corrections";
        public const string DT_ALBUM_TYPE = "album_type";
        public const string DT_ALBUM_NUM_OF_PAGES = "album_page_count";
        public const string DT_ALBUM_NUM_OF_IMAGES = "album_img_count";
        public const string DT_ALBUM_CORRECTION = "color_correction_type";
        public const string DT_ALBUM_FINISHING = "finishing";
        public const string DT_ALBUM_PRICE = "price";
        public const string DT_SHIPMENT_METHOD = "shipment_method";
        public const string DT_SHIPMENT_NAME = "shipment_name";
        public const string DT_SHIPMENT_ADDRESS = "shipment_address";
        public const string DT_SHIPMENT_PHONE = "shipment_phone";
        public const string DT_CURRENT_DATE = "date";
        public const string DT_PHOTOGRAPHER_NUMBER = "phr_number";
        public const string DT_AFFILIATE_GROUP_NAME = "affiliate_group_name";
        public const string DT_AFFILIATE_COMPANY_NAME = "affiliate_company_name";

        /// <summary>
        /// Placeholder syntax is prefix, name, an optional single space with a parameter, then
        /// suffix, e.g. "[%order 6]" gives name "order" and parameter "6".
        /// </summary>
        public const string DT_PREFIX = "[%";
        public const string DT_SUFFIX = "]";
        public const string DT_SEP = " ";

        /// <summary>
        /// Render inputs. Build reads these as they are, and BuildSample overwrites most of them
        /// with sample values before rendering.
        /// </summary>
        public string FileName;
        public string SourceDir;
        public string OrderNumber;
        public string OrderComment;
        public long JobNumber;
        public DateTime TakenDate;
        public string ImgComment;
        public int FrontierScannerCode;
        public int Copies;
        /// <summary>
        /// Empty by default so that GetAffiliateGroupName falls back to the affiliate company name
        /// unless a caller sets a group.
        /// </summary>
        public string CustomerGroupName = string.Empty;
        
        /// <summary>
        /// Values for the school, class and person placeholders. Each of the three lists holds
        /// CustomData entries that the *_data placeholders search by key.
        /// </summary>
        public class SegmentOrderData
        {          
            public string SchoolName;
            public string ClassName;
            public ContactData Person = new ContactData();

            /// <summary>
            /// One key/value pair. GetSegmentCustomData compares _param to the placeholder
            /// parameter while ignoring case, and returns _val.
            /// </summary>
            public class CustomData
            {
                public string _param = string.Empty;
                public string _val = string.Empty;
                public CustomData(){}
                public CustomData(CustomData custom_data)
                {
                    _param = custom_data._param;
                    _val = custom_data._val;
                }
                public CustomData(string param, string val)
                {
                    _param = param;
                    _val = val;
                }
            }
            /// <summary>
            /// Each list is expected to hold CustomData items only; GetSegmentCustomData casts
            /// every element to that type in its foreach.
            /// </summary>
            public ArrayList SchoolCustomData = new ArrayList();
            public ArrayList ClassCustomData = new ArrayList();
            public ArrayList PersonCustomData = new ArrayList();
        }


        /// <summary>
        /// All three are created up front, so Build can read their members without a null check
        /// unless a caller replaces them with null.
        /// </summary>
        public ContactData PhotoLab = new ContactData();
        public ContactData AffiliateLab = new ContactData();
        public ContactData Photographer = new ContactData();

        public AlbumOrderData AlbumData = new AlbumOrderData();
       
        /// <summary>
        /// Private and filled here only by InitializeAsSample; the segment placeholders render from
        /// it.
        /// </summary>
        SegmentOrderData SegmentData = new SegmentOrderData();

        /// <summary>
        /// Kinds of parsed parts. DT_FreeText marks literal text, and also any bracketed name that
        /// GetTypeFromString does not know.
        /// </summary>
        private enum PartType
        {
            DT_FreeText = 1,
            DT_Folder,
            DT_Copies,
            DT_Day,
            DT_Month,
            DT_Year,
            DT_Hour,
            DT_Minute,
            DT_Second,
            DT_FrontierScannerCode,
            DT_Copyright,
            DT_FileName,
            DT_ShortFileName,
            DT_OriginalFileName,
            DT_ShortOriginalFileName,
            DT_OrderNumber,
            DT_OrderComments,
            DT_JobNumber,
            DT_Date1,
            DT_Date2,
            DT_Date3,
            DT_Date4,
            DT_ExposureDate,
            DT_PhotoLabName,
            DT_PhotoLabPhone,
            DT_PhotoLabEmail,
            DT_PhotoLabFtp,
            DT_PhotographerName,
            DT_PhotographerAddress,
            DT_PhotographerGroup,
            DT_PhotographerGroupName,
            DT_PhotographerCompanyName,
            DT_PhotographerCode,
            DT_PhotographerPhone,
            DT_PhotographerEmail,
            DT_PhotographerCompany,
            DT_AutoCount,
            DT_ImgComment,
            DT_SegmentSchoolName,
            DT_SegmentClassName,
            DT_SegmentPersonFName,
            DT_SegmentPersonLName,
            DT_SegmentPersonID,
            DT_SegmentSchoolData,
            DT_SegmentClassData,
            DT_SegmentPersonData,
            DT_ColorCorrections,
            DT_AlbumType,
            DT_AlbumNumOfPages,
            DT_AlbumNumOfImages,
            DT_AlbumCorrection,
            DT_AlbumFinishing,
            DT_AlbumPrice,
            DT_ShipmentMethod,
            DT_ShipmentName,
            DT_ShipmentAddress,
            DT_ShipmentPhone,
            DT_CurrentDate,
            DT_PhotographerNumber,
            DT_AffiliateCompanyName,
            DT_AffiliateGroupName
        }
        
        /// <summary>
        /// The numeric values matter: the exdate parameter is parsed as an integer and cast to this
        /// enum, so "0" gives MM/dd/yy, "1" dd/MM/yy, "2" MM-dd-yy and "3" dd-MM-yy.
        /// </summary>
        private enum DateType
        {
            M_d_slash = 0,
            D_m_slash,
            M_d_minus,
            D_m_minus
        }

        /// <summary>
        /// _part and _param are parallel: index i holds a part's type and its text. That text is
        /// the parameter for a placeholder and the literal text for free text.
        /// </summary>
        private ArrayList _part = new ArrayList();
        private ArrayList _param = new ArrayList();
        /// <summary>
        /// One entry per auto_count part, in template order. The first list holds each part's next
        /// value and the second its digit count; Build consumes them with its own running index.
        /// </summary>
        private ArrayList _auto_counts = new ArrayList();
        private ArrayList _auto_counts_digit_num = new ArrayList();

        public DynamicTextSampleBuilder() { }

        /// <summary>
        /// Runs before parsing and rewrites the legacy bracketed tokens into the "[%name]" syntax.
        /// "[counter]" becomes "[%auto_count]" with no parameter, so that counter gets the defaults
        /// of 1 and unpadded. Each rewrite produces text starting with "[%", so a later rewrite
        /// cannot match it again.
        /// </summary>
        private void BackwordCompatibility(ref string template)
        {
            template = template.Replace(DT_DATE1_VER4, DT_PREFIX + DT_DATE1 + DT_SUFFIX);
            template = template.Replace(DT_DATE2_VER4, DT_PREFIX + DT_DATE2 + DT_SUFFIX);
            template = template.Replace(DT_DATE3_VER4, DT_PREFIX + DT_DATE3 + DT_SUFFIX);
            template = template.Replace(DT_DATE4_VER4, DT_PREFIX + DT_DATE4 + DT_SUFFIX);
            template = template.Replace(DT_COUNTER_VER4, DT_PREFIX + DT_AUTOCOUNT + DT_SUFFIX);
            template = template.Replace(DT_ORDERNUMBER_VER4_CS, DT_PREFIX + DT_ORDERNUMBER + DT_SUFFIX);
        }
        /// <summary>
        /// Maps a placeholder name to its part type through a chain of exact comparisons. The first
        /// match wins, and any unknown name returns DT_FreeText, which callers read as "not a
        /// placeholder".
        /// </summary>
        private static PartType GetTypeFromString(string str)
        {
            // CompareTo is a culture-sensitive, case-sensitive comparison; only a result of 0
            // counts as a match.
            if (str.CompareTo(DT_FOLDER) == 0)
                return PartType.DT_Folder;
            else if (str.CompareTo(DT_COPIES) == 0)
                return PartType.DT_Copies;
            else if (str.CompareTo(DT_DAY) == 0)
                return PartType.DT_Day;
            else if (str.CompareTo(DT_MONTH) == 0)
                return PartType.DT_Month;
            else if (str.CompareTo(DT_YEAR) == 0)
                return PartType.DT_Year;
            else if (str.CompareTo(DT_HOUR) == 0)
                return PartType.DT_Hour;
            else if (str.CompareTo(DT_MINUTE) == 0)
                return PartType.DT_Minute;
            else if (str.CompareTo(DT_SECOND) == 0)
                return PartType.DT_Second;
            else if (str.CompareTo(DT_FRONTIERSCANNERCODE) == 0)
                return PartType.DT_FrontierScannerCode;
            else if (str.CompareTo(DT_COPYRIGHT) == 0)
                return PartType.DT_Copyright;
            else if (str.CompareTo(DT_FILENAME) == 0)
                return PartType.DT_FileName;
            else if (str.CompareTo(DT_FILENAME_VER4) == 0)
                return PartType.DT_FileName;
            else if (str.CompareTo(DT_SHORTFILENAME) == 0)
                return PartType.DT_ShortFileName;
            else if (str.CompareTo(DT_SHORTFILENAME_VER4) == 0)
                return PartType.DT_ShortFileName;
            else if (str.CompareTo(DT_ORIGFILENAME) == 0)
                return PartType.DT_OriginalFileName;
            else if (str.CompareTo(DT_SHORTORIGFILENAME) == 0)
                return PartType.DT_ShortOriginalFileName;
            else if (str.CompareTo(DT_ORDERNUMBER) == 0)
                return PartType.DT_OrderNumber;
            else if (str.CompareTo(DT_ORDERNUMBER_VER4) == 0)
                return PartType.DT_OrderNumber;
            else if (str.CompareTo(DT_ORDERCOMMENTS) == 0)
                return PartType.DT_OrderComments;
            else if (str.CompareTo(DT_JOBNUMBER) == 0)
                return PartType.DT_JobNumber;
            else if (str.CompareTo(DT_DATE1) == 0)
                return PartType.DT_Date1;
            else if (str.CompareTo(DT_DATE2) == 0)
                return PartType.DT_Date2;
            else if (str.CompareTo(DT_DATE3) == 0)
                return PartType.DT_Date3;
            else if (str.CompareTo(DT_DATE4) == 0)
                return PartType.DT_Date4;
            else if (str.CompareTo(DT_EXPOSUREDATE) == 0)
                return PartType.DT_ExposureDate;
            else if (str.CompareTo(DT_PHOTOLABNAME) == 0)
                return PartType.DT_PhotoLabName;
            else if (str.CompareTo(DT_PHOTOLABPHONE) == 0)
                return PartType.DT_PhotoLabPhone;
            else if (str.CompareTo(DT_PHOTOLABEMAIL) == 0)
                return PartType.DT_PhotoLabEmail;
            else if (str.CompareTo(DT_PHOTOLABFTP) == 0)
                return PartType.DT_PhotoLabFtp;
            else if (str.CompareTo(DT_PHOTOGRAPHERNAME) == 0)
                return PartType.DT_PhotographerName;
            else if (str.CompareTo(DT_PHOTOGRAPHERADDRESS) == 0)
                return PartType.DT_PhotographerAddress;
            else if (str.CompareTo(DT_PHOTOGRAPHERGROUP) == 0)
                return PartType.DT_PhotographerGroup;
            else if (str.CompareTo(DT_PHOTOGRAPHERCODE) == 0)
                return PartType.DT_PhotographerCode;
            else if (str.CompareTo(DT_PHOTOGRAPHERPHONE) == 0)
                return PartType.DT_PhotographerPhone;
            else if (str.CompareTo(DT_PHOTOGRAPHEREMAIL) == 0)
                return PartType.DT_PhotographerEmail;
            else if (str.CompareTo(DT_PHOTOGRAPHERECOMPANY) == 0)
                return PartType.DT_PhotographerCompany;
            else if (str.CompareTo(DT_AUTOCOUNT) == 0)
                return PartType.DT_AutoCount;
            else if (str.CompareTo(DT_IMGCOMMENT) == 0)
                return PartType.DT_ImgComment;
            else if (str.CompareTo(DT_SEGMENTSCHOOLNAME) == 0)
                return PartType.DT_SegmentSchoolName;
            else if (str.CompareTo(DT_SEGMENTCLASSNAME) == 0)
                return PartType.DT_SegmentClassName;
            else if (str.CompareTo(DT_SEGMENTPERSONFNAME) == 0)
                return PartType.DT_SegmentPersonFName;
            else if (str.CompareTo(DT_SEGMENTPERSONLNAME) == 0)
                return PartType.DT_SegmentPersonLName;
            else if (str.CompareTo(DT_SEGMENTPERSONID) == 0)
                return PartType.DT_SegmentPersonID;
            else if (str.CompareTo(DT_SEGMENTSCHOOLDATA) == 0)
                return PartType.DT_SegmentSchoolData;
            else if (str.CompareTo(DT_SEGMENTCLASSDATA) == 0)
                return PartType.DT_SegmentClassData;
            else if (str.CompareTo(DT_SEGMENTPERSONDATA) == 0)
                return PartType.DT_SegmentPersonData;
            else if (str.CompareTo(DT_COLOR_CORRECTIONS) == 0)
                return PartType.DT_ColorCorrections;
            else if (str.CompareTo(DT_ALBUM_TYPE) == 0)
                return PartType.DT_AlbumType;
            else if (str.CompareTo(DT_ALBUM_NUM_OF_PAGES) == 0)
                return PartType.DT_AlbumNumOfPages;
            else if (str.CompareTo(DT_ALBUM_NUM_OF_IMAGES) == 0)
                return PartType.DT_AlbumNumOfImages;
            else if (str.CompareTo(DT_ALBUM_CORRECTION) == 0)
                return PartType.DT_AlbumCorrection;
            else if (str.CompareTo(DT_ALBUM_FINISHING) == 0)
                return PartType.DT_AlbumFinishing;
            else if (str.CompareTo(DT_ALBUM_PRICE) == 0)
                return PartType.DT_AlbumPrice;
            else if (str.CompareTo(DT_SHIPMENT_METHOD) == 0)
                return PartType.DT_ShipmentMethod;
            else if (str.CompareTo(DT_SHIPMENT_NAME) == 0)
                return PartType.DT_ShipmentName;
            else if (str.CompareTo(DT_SHIPMENT_ADDRESS) == 0)
                return PartType.DT_ShipmentAddress;
            else if (str.CompareTo(DT_SHIPMENT_PHONE) == 0)
                return PartType.DT_ShipmentPhone;
            else if (str.CompareTo(DT_CURRENT_DATE) == 0)
                return PartType.DT_CurrentDate;
            else if (str.CompareTo(DT_PHOTOGRAPHER_NUMBER) == 0)
                return PartType.DT_PhotographerNumber;
            else if (str.CompareTo(DT_AFFILIATE_GROUP_NAME) == 0)
                return PartType.DT_AffiliateGroupName;
            else if (str.CompareTo(DT_AFFILIATE_COMPANY_NAME) == 0)
                return PartType.DT_AffiliateCompanyName;
            else
                return PartType.DT_FreeText;
        }

        /// <summary>
        /// Consumes one part from the front of template and shortens template in place, so repeated
        /// calls walk the whole string. It handles three cases: no prefix at all (everything is
        /// free text), text before the next prefix (that text is returned as free text), and a
        /// prefix at the start (a placeholder is read). Every path returns true.
        /// </summary>
        private static bool GetIDAndValue(ref string template, ref PartType prat_type, ref string prat_value)
        {
            // A prefix is looked for only as the two-character sequence "[%"; a lone "[" is plain
            // text.
            int idx = template.IndexOf(DT_PREFIX);
            if (idx == -1)
            {
                prat_type = PartType.DT_FreeText;
                prat_value = template;
                template = string.Empty;
            }
            else if (idx == 0)
            {               
                    // The prefix is stripped before the suffix and space are searched, so the
                    // indices below are relative to the text after "[%".
                    template = template.Substring(DT_PREFIX.Length, template.Length - DT_PREFIX.Length);
                    int idx2 = template.IndexOf(DT_SUFFIX);
                    if (idx2 == -1)
                    {
                        prat_type = PartType.DT_FreeText;
                        // With no closing bracket the "[%" is kept as literal text, and template
                        // is left holding the rest. For example, "[%abc" yields free text "[%" and
                        // then, on the next call, free text "abc".
                        prat_value = DT_PREFIX;
                    }
                    else
                    {
                        // The first space anywhere in the remaining text is found. It counts as
                        // the name/parameter separator only if it comes before the closing
                        // bracket, so in "[%day] x" the space after "]" is ignored and the name is
                        // "day".
                        int idx3 = template.IndexOf(DT_SEP);
                        if (idx3 == -1 || idx3 > idx2)
                        {
                            // A name with no parameter gives an empty value. If the name is
                            // unknown, the original "[%name]" text is rebuilt so it still renders
                            // as literal text.
                            prat_type = GetTypeFromString(template.Substring(0, idx2));
                            if (prat_type == PartType.DT_FreeText)
                                prat_value = DT_PREFIX + template.Substring(0, idx2) + DT_SUFFIX;
                            else
                                prat_value = string.Empty;
                        }
                        else
                        {
                            // Example "[%order 6]": after stripping, the text is "order 6]", the
                            // space is at 5 and the bracket at 7. The name is "order" and the
                            // parameter is the single character between them, "6".
                            prat_type = GetTypeFromString(template.Substring(0, idx3));
                            if (prat_type == PartType.DT_FreeText)
                                prat_value = DT_PREFIX + template.Substring(0, idx3) + DT_SUFFIX;
                            else
                                prat_value = template.Substring(idx3 + 1, idx2 - idx3 - 1);
                        }
                        // Keeps everything after the closing bracket for the next call.
                        template = template.Substring(idx2 + 1, template.Length - idx2 - DT_SUFFIX.Length);
                    }
            }
            else
            {
                // Text before the prefix is returned as free text, and template is cut to start at
                // the prefix, so the next call sees the prefix at index 0.
                prat_type = PartType.DT_FreeText;
                prat_value = template.Substring(0, idx);
                template = template.Substring(idx, template.Length - idx);
            }
            return true;
        }
        /// <summary>
        /// Reports whether the string holds at least one recognized "[%name]" placeholder, and
        /// stops at the first one found. It does not apply BackwordCompatibility first, so
        /// bracketed legacy forms such as "[counter]" alone give false. An empty string gives one
        /// free-text part and returns false.
        /// </summary>
        public static bool IsDynamicText(string template)
        {
            bool b = false;
            string del_template = template;

            DynamicTextSampleBuilder.PartType prat_type = PartType.DT_FreeText;
            string prat_value = string.Empty;
            do
            {
                // The part value is discarded here; only the type is tested, and the assignment
                // inside the if both records the result and ends the loop.
                DynamicTextSampleBuilder.GetIDAndValue(ref del_template, ref prat_type, ref prat_value);
                if (b = (prat_type != PartType.DT_FreeText))
                {
                    break;
                }
            }
            while (del_template != string.Empty);
            return b;
        }

        /// <summary>
        /// Builds the counter lists from the parsed parts. For "[%auto_count 4,10]" the parameter
        /// "4,10" splits into digit count 4 and start 10, so Build first emits "0010".
        /// </summary>
        private void InitAutoCounts() {
            _auto_counts.Clear();
            _auto_counts_digit_num.Clear();
            for (int i = 0; i < _part.Count; ++i) {
                if ((PartType)_part[i] == PartType.DT_AutoCount) {
                    int start = 1;
                    int digit_num = 0;
                    // The comma split keeps spaces, so "4, 10" gives " 10", which is not a digit
                    // string, and the start falls back to 1.
                    string[] param = ((string)_param[i]).Split(new char[] { ',' });
                    // Fewer than two entries keeps both defaults. For example "[%auto_count 3]"
                    // renders unpadded from 1, and any entries after the second are ignored.
                    if (param.Length >= 2) {
                        digit_num = IsDigitString(param[0]) ? int.Parse(param[0]) : 0;
                        start = IsDigitString(param[1]) ? int.Parse(param[1]) : 1;                        
                    }
                    _auto_counts.Add(start);
                    _auto_counts_digit_num.Add(digit_num);
                }
            }
        }

        /// <summary>
        /// Resets and refills the part lists and counters from template. An empty template never
        /// enters the loop, so status stays false and callers render nothing.
        /// </summary>
        private bool FromString(string template)
        {
            bool status = false;
            _part.Clear();
            _param.Clear();

            // The rewrite happens on the local copy only, before the first part is read.
            BackwordCompatibility(ref template);

            PartType prat_type = 0;
            string prat_value = string.Empty;
            while (template != string.Empty)
            {
                if ((status = GetIDAndValue(ref template, ref prat_type, ref prat_value)))
                {
                    _part.Add(prat_type);
                    _param.Add(prat_value);
                }
                else
                {
                    _part.Clear();
                    _param.Clear();
                    break;
                }
            }
            // Counters are rebuilt on each successful parse, so every render starts each
            // auto_count from its configured start value.
            if (status)
                InitAutoCounts();
            return status;
        }

        /// <summary>
        /// Accepts a file-name template only if it parses and has at least one auto_count or short
        /// file name ("sfilename" or "s") part. Either part makes the generated names vary between
        /// files. As a side effect, the parsed parts stay loaded in the lists.
        /// </summary>
        public bool IsValidDynamicFileName(string template) {
            bool res = false;
            if ((res = FromString(template))) {
                for (int i = 0; i < _part.Count; ++i) {
                    // res is reassigned on each pass, so it is true only if the loop stopped on a
                    // match; if no part matches, the last comparison leaves it false.
                    if (res = (((PartType)_part[i] == PartType.DT_AutoCount) || ((PartType)_part[i] == PartType.DT_ShortFileName))) break;
                }
            }
            return res;
        }

        /// <summary>
        /// Matches any single non-digit character; IsDigitString uses it to reject a string
        /// containing even one such character.
        /// </summary>
        protected static string _pattern = String.Format("[^\\d]");

        /// <summary>
        /// True for a non-empty string made of digits only, e.g. "007", and false for "", "-5" or
        /// "4,10". A digit string too long for int still passes, and the int.Parse calls that
        /// follow it then throw.
        /// </summary>
        private bool IsDigitString(string str) {            
            return ((str != string.Empty) && !Regex.IsMatch(str, _pattern));
        }
        /// <summary>
        /// Formats num as a decimal integer. A digit count from 1 to 7 zero-pads to that width and,
        /// if the number is longer, keeps only the rightmost digits. Any other count gives the
        /// plain number.
        /// </summary>
        private string GetStrInt(long num, int num_of_digits)
        {
            string res = string.Empty;
            // Example: num 42 with count 0 or 9 gives "42" unchanged.
            if (num_of_digits <= 0 || num_of_digits > 7)
            {
                res = num.ToString("D");
            }
            else
            {
                res = num.ToString(String.Format("D{0}", num_of_digits));
                // Example: 12345 with count 3 formats as "12345" and is cut to "345"; 42 with
                // count 5 gives "00042".
                if (res.Length > num_of_digits)
                    res = res.Substring(res.Length - num_of_digits, num_of_digits);
            }
            return res;
        }

        /// <summary>
        /// Returns the date part only, with a two-digit year. In .NET custom formats "/" is the
        /// current culture's date separator, so the slash forms can show a different separator. A
        /// DateType outside the four cases gives an empty string.
        /// </summary>
        string GetDateStr(DateTime TakenDate, DateType date_type)
        {
            string res = string.Empty;
            switch (date_type)
            {
                case DateType.M_d_slash:
                    res = TakenDate.Date.ToString("MM/dd/yy");
                    break;
                case DateType.D_m_slash:
                    res = TakenDate.Date.ToString("dd/MM/yy");
                    break;
                case DateType.M_d_minus:
                    res = TakenDate.Date.ToString("MM-dd-yy");
                    break;
                case DateType.D_m_minus:
                    res = TakenDate.Date.ToString("dd-MM-yy");
                    break;
            }
            return res;
        }
        /// <summary>
        /// Looks up param among the CustomData items, ignoring case under the invariant culture,
        /// and takes the first match. If there is no match, or the matched value is empty, the
        /// parameter name itself is returned. For example, "[%person_data grade]" with no "grade"
        /// entry renders "grade".
        /// </summary>
        string GetSegmentCustomData(ArrayList custom_data_array, string param)
        {
            string str = string.Empty;
            foreach (SegmentOrderData.CustomData custom_data in custom_data_array)
            {
                if (string.Compare(custom_data._param, param, true, CultureInfo.InvariantCulture) == 0)
                {
                    str = custom_data._val;
                    break;
                }
            }
            return str == string.Empty ? param : str;
        }

        /// <summary>
        /// Joins the rendered parts in list order. It relies on FromString having filled _part,
        /// _param and the counter lists. Fields are read at call time, and the time-based parts
        /// each read DateTime.Now separately.
        /// </summary>
        private string Build()
        {
            // Separate index into the counter lists. The k-th auto_count part uses the k-th
            // counter because InitAutoCounts scanned _part in the same order.
            int au_count_idx = 0;
            string res = string.Empty;
            for (int idx = 0; idx < _part.Count; ++idx)
            {
                // Decides the long form for the day, month, year, hour, minute and second parts. A
                // numeric parameter means long only when it equals 1, and otherwise the word
                // "long" in any case does. It is evaluated for every part, free text included, so
                // a part whose text is all digits but beyond int range makes int.Parse throw.
                bool long_flag = IsDigitString((string)_param[idx]) ? int.Parse((string)_param[idx]) == 1 : string.Compare((string)_param[idx], "long", true) == 0;

                switch ((PartType)_part[idx])
                {
                    case PartType.DT_Copyright:
                        res += "(c)";
                        break;
                    case PartType.DT_FileName:
                        res += FileName;
                        break;
                    case PartType.DT_ShortFileName:
                        // Strips both the directory and the extension, so "C:\pics\a.jpg" gives
                        // "a".
                        res += Path.GetFileNameWithoutExtension(FileName);
                        break;
                    case PartType.DT_OriginalFileName:
                        res += FileName;
                        break;
                    case PartType.DT_ShortOriginalFileName:
                        res += Path.GetFileNameWithoutExtension(FileName);
                        break;
                    case PartType.DT_Folder:
                        res += SourceDir;
                        break;
                    case PartType.DT_OrderNumber:
                        // Padding applies only when both the order number and the parameter are
                        // pure digits. For example, order "123" with "[%order 6]" gives "000123",
                        // while a non-numeric order number is copied as is. long.Parse throws if
                        // the digits exceed the long range.
                        if (IsDigitString(OrderNumber) && IsDigitString((string)_param[idx]))
                            res += GetStrInt(long.Parse(OrderNumber), int.Parse((string)_param[idx]));
                        else
                            res += OrderNumber;
                        break;
                    case PartType.DT_OrderComments:
                        res += OrderComment;
                        break;
                    case PartType.DT_JobNumber:
                        res += IsDigitString((string)_param[idx]) ? GetStrInt(JobNumber, int.Parse((string)_param[idx])) : JobNumber.ToString("D");
                        break;
                    case PartType.DT_AutoCount:
                        {
                            // Emits the current counter with its stored digit count and then
                            // advances that counter by one.
                            res += GetStrInt((int)_auto_counts[au_count_idx], (int)_auto_counts_digit_num[au_count_idx]);
                            _auto_counts[au_count_idx] = (int)_auto_counts[au_count_idx] + 1;
                            au_count_idx++;
                        }
                        break;
                    case PartType.DT_FreeText:
                        res += (string)_param[idx];
                        break;
                    case PartType.DT_Date1:
                        res += DateTime.Now.Date.ToString("dd-MM-yy");
                        break;
                    case PartType.DT_Date2:
                        res += DateTime.Now.Date.ToString("MM-dd-yy");
                        break;
                    case PartType.DT_Date3:
                        res += DateTime.Now.Date.ToString("dd/MM/yy");
                        break;
                    case PartType.DT_Date4:
                        res += DateTime.Now.Date.ToString("MM/dd/yy");
                        break;
                    case PartType.DT_ExposureDate:
                        // A non-numeric or missing parameter selects DateType 0 (MM/dd/yy). A
                        // number with no matching DateType case, such as 4, renders nothing.
                        res += GetDateStr(TakenDate, (DateType)(IsDigitString((string)_param[idx]) ? int.Parse((string)_param[idx]) : 0));
                        break;
                    case PartType.DT_ImgComment:
                        res += ImgComment;
                        break;
                    case PartType.DT_Copies:
                        res += IsDigitString((string)_param[idx]) ? GetStrInt(Copies, int.Parse((string)_param[idx])) : Copies.ToString("D");
                        break;                    
                    case PartType.DT_Day:
                        // "[%day 1]" or "[%day long]" on the 5th gives "05", and "[%day]" gives
                        // "5"; the hour, minute and second cases below work the same way.
                        res += DateTime.Now.Day.ToString(long_flag ? "D2" : "D");
                        break;
                    case PartType.DT_Month:
                        res += DateTime.Now.Month.ToString(long_flag ? "D2" : "D");
                        break;
                    case PartType.DT_Year:
                        // The long form gives a four-digit year and the default a two-digit one.
                        res += DateTime.Now.ToString(long_flag ? "yyyy" : "yy");
                        break;
                    case PartType.DT_Hour:
                        res += DateTime.Now.Hour.ToString(long_flag ? "D2" : "D");
                        break;
                    case PartType.DT_Minute:
                        res += DateTime.Now.Minute.ToString(long_flag ? "D2" : "D");
                        break;
                    case PartType.DT_Second:
                        res += DateTime.Now.Second.ToString(long_flag ? "D2" : "D");
                        break;
                    case PartType.DT_FrontierScannerCode:
                        // Always at least two digits: 7 becomes "07".
                        res += FrontierScannerCode.ToString("D2");
                        break;
                    case PartType.DT_PhotoLabName:
                        res += PhotoLab.Company;
                        break;
                    case PartType.DT_PhotoLabPhone:
                        res += PhotoLab.Phone;
                        break;
                    case PartType.DT_PhotoLabEmail:
                        res += PhotoLab.Email;
                        break;
                    case PartType.DT_PhotoLabFtp:                        
                        res += PhotoLab.FTPServer;
                        break;
                    case PartType.DT_PhotographerName:
                        res += Photographer.FirstName + " " + Photographer.LastName;
                        break;
                    case PartType.DT_PhotographerAddress:
                        // Street and city are always joined by a space. State, country and zip
                        // code are added, with their separators, only when they are not the empty
                        // string, e.g. "1 Main St Springfield, IL US, 12345".
                        res += Photographer.Street + " " + Photographer.City;
                        if (Photographer.State != string.Empty)
                            res += ", " + Photographer.State;
                        if (Photographer.Country != string.Empty)
                            res += " " + Photographer.Country;
                        if (Photographer.ZipCode != string.Empty)
                            res += ", " + Photographer.ZipCode;
                        break;
                    case PartType.DT_PhotographerGroup:
                        res += Photographer.GroupId.ToString();
                        break;
                    case PartType.DT_PhotographerCode:
                        res += Photographer.ID.ToString();
                        break;
                    case PartType.DT_PhotographerPhone:
                        res += Photographer.Phone;
                        break;
                    case PartType.DT_PhotographerEmail:
                        res += Photographer.Email;
                        break;
                    case PartType.DT_PhotographerCompany:
                        res += Photographer.Company;
                        break;
                    case PartType.DT_SegmentSchoolName:
                        res += SegmentData.SchoolName;
                        break;
                    case PartType.DT_SegmentClassName:
                        res += SegmentData.ClassName;
                        break;
                    case PartType.DT_SegmentPersonFName:
                        res += SegmentData.Person.FirstName;
                        break;
                    case PartType.DT_SegmentPersonLName:
                        res += SegmentData.Person.LastName;
                        break;
                    case PartType.DT_SegmentPersonID:
                        res += SegmentData.Person.ID;
                        break;
                    case PartType.DT_SegmentSchoolData:
                        // The placeholder parameter is the key to look up; see
                        // GetSegmentCustomData for the fallback to the key itself.
                        res += GetSegmentCustomData(SegmentData.SchoolCustomData, (string)_param[idx]);
                        break;
                    case PartType.DT_SegmentClassData:
                        res += GetSegmentCustomData(SegmentData.ClassCustomData, (string)_param[idx]);
                        break;
                    case PartType.DT_SegmentPersonData:
                        res += GetSegmentCustomData(SegmentData.PersonCustomData, (string)_param[idx]);
                        break;
                    case PartType.DT_ColorCorrections:
                        res += "AU,C3,R-2,G3,B2";
                        break;
                    case PartType.DT_AlbumType:
                        res += AlbumData.CoverName;
                        break;
                    case PartType.DT_AlbumNumOfPages:
                        res += AlbumData.MiddlePageCount.ToString();
                        break;
                    case PartType.DT_AlbumNumOfImages:
                        res += string.Empty;
                        break;
                    case PartType.DT_AlbumCorrection:
                        string cor_str = string.Empty;
                        // Only the Auto and Pro correction types produce text, taken from the
                        // localized texts; any other value renders nothing.
                        if (AlbumData.OrderData.RequestColorCorrect == ColorCorrectTypes.Auto)
                            cor_str = ApplicationTexts.Global.Text(491);
                        else if (AlbumData.OrderData.RequestColorCorrect == ColorCorrectTypes.Pro)
                            cor_str = ApplicationTexts.Global.Text(492);
                        res += cor_str;
                        break;
                    case PartType.DT_AlbumFinishing:
                        res += AlbumData.Finishing;
                        break;
                    case PartType.DT_AlbumPrice:
                        string price_str = string.Empty;
                        // Paid orders show the paid amount, and unpaid ones the order total.
                        // Either is shown only when it is above 0.001, formatted with two decimals
                        // (12.5 gives "12.50") using the current culture's decimal separator.
                        if (AlbumData.WasPaid != PaymentStatusTypes.NotPayed)
                        { 
                            if(AlbumData.PayedAmmount > 0.001)
                            {                                
                                price_str = AlbumData.PayedAmmount.ToString("0.00");
                            }
                        }
                        else
                        {
                            if (AlbumData.OrderData.TotalPrice > 0.001)
                            {
                                price_str = AlbumData.OrderData.TotalPrice.ToString("0.00");
                            }
                        }
                        res += price_str;                     
                        break;
                    case PartType.DT_CurrentDate:
                        res += GetDateStr(DateTime.Now, DateType.D_m_minus);
                        break;
                    case PartType.DT_PhotographerNumber:
                        res += Photographer.Number;
                        break;
                    case PartType.DT_AffiliateGroupName:
                        res += GetAffiliateGroupName();
                        break;
                    case PartType.DT_AffiliateCompanyName:
                        res += GetAffiliateCompanyName();
                        break;
                }
            }
            return res;
        }


        /// <summary>
        /// Prefers CustomerGroupName, and if that is null or empty falls back to the same chain as
        /// the company placeholder.
        /// </summary>
        string GetAffiliateGroupName()
        {
            if (string.IsNullOrEmpty(CustomerGroupName))
                return GetAffiliateCompanyName();
            else
                return CustomerGroupName;

        }
        /// <summary>
        /// Tries the affiliate company, then the affiliate number, then the photo lab company. Each
        /// step is skipped when its lab is null or the value is null or empty, and if all fail the
        /// result is an empty string.
        /// </summary>
        string GetAffiliateCompanyName()
        {
            if (AffiliateLab != null)
            {
                if (!string.IsNullOrEmpty(AffiliateLab.Company))
                    return AffiliateLab.Company;
                if (!string.IsNullOrEmpty(AffiliateLab.Number))
                    return AffiliateLab.Number;
            }

            if (PhotoLab != null)
            {
                if (!string.IsNullOrEmpty(PhotoLab.Company))
                    return PhotoLab.Company;
            }
            return string.Empty;
        }

        /// <summary>
        /// Overwrites the order, file, lab, photographer and segment fields with localized sample
        /// values so that a template can be previewed. Album, affiliate and group fields are left
        /// as they are. TakenDate becomes the current time.
        /// </summary>
        public void InitializeAsSample()
        {
            FileName = ApplicationTexts.Global.Text(320);
            SourceDir = ApplicationTexts.Global.Text(321);
            OrderNumber = ApplicationTexts.Global.Text(322);
            OrderComment = ApplicationTexts.Global.Text(323);
            // Convert.ToInt32 throws if the localized text at this index is not an integer; the
            // same holds for the two ID assignments below.
            JobNumber = Convert.ToInt32(ApplicationTexts.Global.Text(324));
            TakenDate = DateTime.Now;
            ImgComment = ApplicationTexts.Global.Text(325);
            Copies = 2;
            PhotoLab.Company = ApplicationTexts.Global.Text(326);
            PhotoLab.Email = ApplicationTexts.Global.Text(327);
            PhotoLab.Phone = ApplicationTexts.Global.Text(328);
            PhotoLab.FTPServer = ApplicationTexts.Global.Text(329);
            Photographer.FirstName = ApplicationTexts.Global.Text(330);
            Photographer.LastName = ApplicationTexts.Global.Text(331);
            Photographer.Email = ApplicationTexts.Global.Text(332);
            Photographer.Phone = ApplicationTexts.Global.Text(333);
            Photographer.ID = Convert.ToInt32(ApplicationTexts.Global.Text(334));
            Photographer.Company = ApplicationTexts.Global.Text(372);
            Photographer.GroupId = 112;
            SegmentData.SchoolName = ApplicationTexts.Global.Text(335);
            SegmentData.ClassName = ApplicationTexts.Global.Text(336);
            SegmentData.Person.FirstName = ApplicationTexts.Global.Text(337);
            SegmentData.Person.LastName = ApplicationTexts.Global.Text(338);
            SegmentData.Person.ID = Convert.ToInt32(ApplicationTexts.Global.Text(339));
        }

        private void InitializeAsTemplate()
        {        
        }
        
        /// <summary>
        /// Previews a template using the sample values. An empty template gives an empty string.
        /// </summary>
        public string BuildSample(string template)
        {
            InitializeAsSample();
            string res = string.Empty;
            if (FromString(template))
                res = Build();            
            return res;
        }

        /// <summary>
        /// Renders a template from the values currently held in the public fields, so a caller sets
        /// them before calling. An empty template gives an empty string.
        /// </summary>
        public string BuildTemplate(string template)
        {
            InitializeAsTemplate();
            string res = string.Empty;
            if (FromString(template))
                res = Build();
            return res;
        }        
    }
}
