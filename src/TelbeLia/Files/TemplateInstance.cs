/*
 * Identifies a template element by a template kind and a name. GetTemplateKey builds its key from
 * the enum member's own name, while GetDescription uses the fixed labels of TemplateTypeName.
 * CompareTo matches the kind exactly and the name without regard to case.
 */
using System;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using TelbeLia.Utilities;
using TelbeLia.Objects;
using static ObdeVan.XCode;

namespace TelbeLia.Files
{
    /// <summary>
    /// Summary description for TemplateInstance.
    /// </summary>
    public class TemplateInstance : TmplFileElement
    {
        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value.
        /// </summary>
        protected TemplateSingleTypes m_templateType;
        protected string m_name = string.Empty;


        #region "public properties"

        public string Name
        {
            get { return this.m_name; }
            set
            {
                this.m_name = value;
            }
        }

        public TemplateSingleTypes TemplateType
        {
            get { return this.m_templateType; }
            set { this.m_templateType = value; }
        }

        /// <summary>
        /// Only Frame, Package and Special have labels; any other value yields an empty string.
        /// </summary>
        protected string TemplateTypeName
        {
            get
            {
                string str = string.Empty;
                switch (this.m_templateType)
                {
                    case TemplateSingleTypes.Frame:
                        str = "Frame";
                        break;
                    case TemplateSingleTypes.Package:
                        str = "Package";
                        break;
                    case TemplateSingleTypes.Special:
                        str = "Special";
                        break;

                }
                return str;
            }
        }


        #endregion


        public TemplateInstance() : base()
        {
            this.Type = ElTypes.Template;
        }

        /// <summary>
        /// string.Format renders the enum by its member name, e.g. Package with name "Wedding"
        /// gives "Package Wedding".
        /// </summary>
        public string GetTemplateKey()
        {
            return string.Format("{0} {1}", this.m_templateType, this.m_name);
        }


        /// <summary>
        /// For a kind without a label the result begins with a space, e.g. " Wedding", while
        /// GetTemplateKey still includes the kind.
        /// </summary>
        public override string GetDescription()
        {
            return string.Format("{0} {1}", this.TemplateTypeName, this.m_name);
        }


        /// <summary>
        /// From a source that is not a TemplateInstance, only the shared fields are copied.
        /// </summary>
        public override void Copy(TmplFileElement el)
        {
            base.Copy(el);
            if (el is TemplateInstance)
            {
                TemplateInstance template = (TemplateInstance)el;
                this.Name = template.Name;
                this.TemplateType = template.TemplateType;
            }
        }

        public override TmplFileElement Clone()
        {
            TemplateInstance el = new TemplateInstance();
            el.Copy(this);
            return el;
        }

        /// <summary>
        /// Names match ignoring case, so Frame "Gold" equals Frame "GOLD".
        /// </summary>
        public override bool CompareTo(object obj)
        {
            // same object
            bool ret = object.Equals(obj, this);
            if (ret == false) {
                ret = base.CompareTo(obj);
                if (ret) {
                    ret = (obj is TemplateInstance);
                    if (ret) {
                        TemplateInstance that = (TemplateInstance)obj;
                        ret = (this.m_templateType == that.m_templateType) &&
                              (string.Compare(this.m_name, that.m_name, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
                    }
                }
            }
            return ret;
        }
    }
}
