/*
 * Loads and saves a price list as a binary stream of tagged records and answers price lookups
 * against it. ReadPrices reads a leading flag, then loops over int32 tags and passes each payload
 * to a Read helper, which attaches it to the most recently read group or album. WritePrices writes
 * the same layout group by group through the Write helpers, then writes the shipment and
 * non-printable lists, which belong to the whole file. After a successful read, OrderFile aligns
 * each later group's album list with the first group's. The first group also backs the AlbumPrices
 * and PicturePrices properties and is the default for unknown customers.
 */
namespace TelbeLia.Files
{
    using TelbeLia.Objects;
    using System.Collections;
    using System.Globalization;
    using System.IO;

    public class PricesFile
    {
        /// <summary>
        /// Returned by AlbumPrices only while no group exists; once groups are loaded, album prices
        /// live on each PriceGroup.
        /// </summary>
        protected ArrayList m_albumPrices = new ArrayList();
        /// <summary>
        /// Price groups in file order; index 0 is the reference group used for ordering, the
        /// default customer group and the top-level album and picture lists.
        /// </summary>
        protected ArrayList m_groups = new ArrayList();
        /// <summary>
        /// File-wide list shared by all groups, filled by ReadNonPrintablePrice and searched by
        /// GetNonPrintablePrice.
        /// </summary>
        protected ArrayList m_nonPrintablePrices = new ArrayList();
        /// <summary>
        /// Fallback picture list returned by PicturePrices while no group exists; ReadPrices
        /// replaces it with a new empty list.
        /// </summary>
        protected ArrayList m_picturePrices = new ArrayList();
        protected bool m_samePriceAllPapers = false;
        protected ArrayList m_shipmentPrices = new ArrayList();

        /// <summary>
        /// Returns true when the whole stream was parsed, false on any exception; records read
        /// before a failure stay in the lists, and OrderFile runs only on success.
        /// </summary>
        public bool ReadPrices(string fileName)
        {
            // Only this fallback list is reset; groups, shipment and non-printable entries from an
            // earlier read are kept, and new records are appended to them.
            this.m_picturePrices = new ArrayList();
            FileStream input = null;
            try
            {
                input = File.OpenRead(fileName);
                BinaryReader br = new BinaryReader(input);
                // The header is an int32 where only exactly 1 means true; WritePrices writes 1 or
                // 0.
                this.SamePriceAllPapers = br.ReadInt32() == 1;
                // Nested records carry no parent key; they attach to whatever group or album was
                // read last, so a customer, picture or album record before any group, or a cover
                // or finishing before any album, hits a null parent, throws, and makes the read
                // return false.
                PriceGroup currentGroup = null;
                AlbumPriceData currentAlbumPrice = null;
                int nextByte = -1;
                // Reading stops when PeekChar reports no more data, so a file holding only the
                // header yields no groups.
                while ((nextByte = br.PeekChar()) != -1)
                {
                    // Each record begins with its PriceTypes tag; a tag that matches no branch
                    // consumes only these four bytes and the next int32 is read as a tag.
                    PriceTypes type = (PriceTypes) br.ReadInt32();
                    if (type == PriceTypes.Group)
                    {
                        currentGroup = this.ReadPriceGroup(br);
                    }
                    else if (type == PriceTypes.Customer)
                    {
                        this.ReadCustomer(br, currentGroup);
                    }
                    else if (type == PriceTypes.SinglePictures)
                    {
                        this.ReadPicturePrice(br, currentGroup);
                    }
                    else if (type == PriceTypes.Album)
                    {
                        // Remembered so that the cover and finishing records following it are
                        // added to this album.
                        currentAlbumPrice = this.ReadAlbumPrice(br, currentGroup);
                    }
                    else if (type == PriceTypes.AlbumCover)
                    {
                        this.ReadAlbumCoverPrice(br, currentAlbumPrice);
                    }
                    else if (type == PriceTypes.AlbumFinishing)
                    {
                        this.ReadAlbumFinishingPrice(br, currentAlbumPrice);
                    }
                    else if (type == PriceTypes.Shipment)
                    {
                        this.ReadShipmentPrice(br);
                    }
                    else if (type == PriceTypes.NonPrintable)
                    {
                        this.ReadNonPrintablePrice(br);
                    }
                }
                // Closing the reader also closes the underlying stream, so the second Close acts
                // on a stream that is already closed.
                br.Close();
                input.Close();
            }
            catch
            {
                // The reader is not closed here; closing the file stream releases the file handle.
                if (input != null)
                {
                    input.Close();
                }
                return false;
            }
            this.OrderFile();
            return true;
        }

        /// <summary>
        /// Writes records in the order ReadPrices expects: each group's tag and name come before
        /// its customers, pictures and albums, and each album is followed by its covers and
        /// finishings so they attach to it on reading.
        /// </summary>
        public bool WritePrices(string fileName)
        {
            FileStream output = null;
            try
            {
                output = File.Create(fileName);
                BinaryWriter bw = new BinaryWriter(output);
                bw.Write(this.SamePriceAllPapers ? 1 : 0);
                for (int i = 0; i < this.m_groups.Count; i++)
                {
                    PriceGroup group = (PriceGroup) this.m_groups[i];
                    // Literal tag for a group record, equal to PriceTypes.Group.
                    bw.Write(0);
                    bw.Write(group.GroupName);
                    this.WriteCustomers(bw, group);
                    this.WritePicturePrices(bw, group);
                    this.WriteAlbumPrices(bw, group);
                }
                // Shipment and non-printable prices are written once after all groups; the reader
                // keeps them in file-wide lists whichever group precedes them.
                this.WriteShipmentPrices(bw);
                this.WriteNonPrintablePrices(bw);
                bw.Close();
                output.Close();
            }
            catch
            {
                // Errors from Close are swallowed so the method still returns false; a partly
                // written file stays on disk.
                if (output != null)
                {
                    try
                    {
                        output.Close();
                    }
                    catch
                    {
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds each group from index 1 on so its albums follow the first group's order,
        /// matched by Name. Example: group 0 holds A, B, C and group 1 holds C, X, A; group 1
        /// becomes A, C. X is dropped because group 0 has no album of that name, and only the first
        /// C or A in group 1 is taken.
        /// </summary>
        public void OrderFile()
        {
            for (int i = 1; i < this.Groups.Count; i++)
            {
                ArrayList ordered = new ArrayList();
                PriceGroup group = (PriceGroup) this.Groups[i];
                // AlbumPrices returns group 0's list here, because this loop runs only when at
                // least two groups exist.
                for (int j = 0; j < this.AlbumPrices.Count; j++)
                {
                    AlbumPriceData reference = (AlbumPriceData) this.AlbumPrices[j];
                    for (int k = 0; k < group.AlbumPrices.Count; k++)
                    {
                        AlbumPriceData data = (AlbumPriceData) group.AlbumPrices[k];
                        if (reference.Name == data.Name)
                        {
                            ordered.Add(data);
                            break;
                        }
                    }
                }
                group.AlbumPrices = ordered;
            }
        }

        /// <summary>
        /// Matches customer numbers case-insensitively under the invariant culture, so "ab12" finds
        /// "AB12". Returns null for a null or empty number or a null list.
        /// </summary>
        public static PriceGroup GetCustomerGroup(string customerNumber, ArrayList priceGroups)
        {
            PriceGroup result = null;
            if (!string.IsNullOrEmpty(customerNumber) && (priceGroups != null))
            {
                foreach (PriceGroup group in priceGroups)
                {
                    for (int i = 0; i < group.Customers.Count; i++)
                    {
                        if (string.Compare((string) group.Customers[i], customerNumber, true, CultureInfo.InvariantCulture) == 0)
                        {
                            result = group;
                            // This break leaves only the inner loop; later groups are still
                            // searched, so when a number appears in several groups the last of
                            // them is returned.
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the customer's group, or the first group when none matches, or null when no
        /// groups exist.
        /// </summary>
        public PriceGroup FindCustomerGroup(string customerNumber)
        {
            PriceGroup group = null;
            if ((group = GetCustomerGroup(customerNumber, this.Groups)) == null)
            {
                if ((this.Groups != null) && (this.Groups.Count > 0))
                {
                    group = this.Groups[0] as PriceGroup;
                }
            }
            return group;
        }

        /// <summary>
        /// Reads material, color and price in the order WriteAlbumPrices writes them; albumPrice is
        /// the last album read and must not be null.
        /// </summary>
        protected AlbumCoverPriceData ReadAlbumCoverPrice(BinaryReader br, AlbumPriceData albumPrice)
        {
            AlbumCoverPriceData data = new AlbumCoverPriceData();
            data.Material = br.ReadString();
            data.Color = br.ReadString();
            data.Price = br.ReadDouble();
            albumPrice.Covers.Add(data);
            return data;
        }

        protected AlbumFinishingPriceData ReadAlbumFinishingPrice(BinaryReader br, AlbumPriceData albumPrice)
        {
            AlbumFinishingPriceData data = new AlbumFinishingPriceData();
            data.Name = br.ReadString();
            data.Price = br.ReadDouble();
            albumPrice.FinishingMethods.Add(data);
            return data;
        }

        /// <summary>
        /// The field order must stay in step with WriteAlbumPrices: surface, name, base page count,
        /// base price, extra page count, extra price.
        /// </summary>
        protected AlbumPriceData ReadAlbumPrice(BinaryReader br, PriceGroup group)
        {
            AlbumPriceData data = new AlbumPriceData();
            data.PaperSurface = (PaperSurfaces) br.ReadInt32();
            data.Name = br.ReadString();
            data.BasicPageCount = br.ReadInt32();
            data.BasicPrice = br.ReadDouble();
            data.AddPageCount = br.ReadInt32();
            data.AddPrice = br.ReadDouble();
            group.AlbumPrices.Add(data);
            return data;
        }

        protected string ReadCustomer(BinaryReader br, PriceGroup group)
        {
            string str = br.ReadString();
            group.Customers.Add(str);
            return str;
        }

        protected NonPrintablePriceData ReadNonPrintablePrice(BinaryReader br)
        {
            NonPrintablePriceData data = new NonPrintablePriceData();
            data.ItemType = (NonPrintablePriceData.NonPrintableTypes) br.ReadInt32();
            data.Name = br.ReadString();
            data.Price = br.ReadDouble();
            this.m_nonPrintablePrices.Add(data);
            return data;
        }

        /// <summary>
        /// InchName is stored only for the Pictures output type, so reader and writer must apply
        /// the same condition or every later field shifts.
        /// </summary>
        protected PicturePriceData ReadPicturePrice(BinaryReader br, PriceGroup group)
        {
            PicturePriceData data = new PicturePriceData();
            data.OutputType = (OutputTypes) br.ReadInt32();
            data.PaperSurface = (PaperSurfaces) br.ReadInt32();
            data.Name = br.ReadString();
            if (data.OutputType == OutputTypes.Pictures)
            {
                data.InchName = br.ReadString();
            }
            data.Price = br.ReadDouble();
            group.PicturePrices.Add(data);
            return data;
        }

        /// <summary>
        /// Adds the group to m_groups and returns it so ReadPrices can attach the following records
        /// to it.
        /// </summary>
        protected PriceGroup ReadPriceGroup(BinaryReader br)
        {
            PriceGroup item = new PriceGroup();
            item.GroupName = br.ReadString();
            this.m_groups.Add(item);
            return item;
        }

        protected ShipmentPriceData ReadShipmentPrice(BinaryReader br)
        {
            ShipmentPriceData data = new ShipmentPriceData();
            data.Method = br.ReadString();
            data.Price = br.ReadDouble();
            this.m_shipmentPrices.Add(data);
            return data;
        }

        /// <summary>
        /// Each album record is followed directly by its own cover and finishing records, so each
        /// album needs no explicit key in the file.
        /// </summary>
        protected void WriteAlbumPrices(BinaryWriter bw, PriceGroup group)
        {
            PriceTypes album = PriceTypes.Album;
            for (int i = 0; i < group.AlbumPrices.Count; i++)
            {
                AlbumPriceData data = (AlbumPriceData) group.AlbumPrices[i];
                bw.Write((int) album);
                bw.Write((int) data.PaperSurface);
                bw.Write(data.Name);
                bw.Write(data.BasicPageCount);
                bw.Write(data.BasicPrice);
                bw.Write(data.AddPageCount);
                bw.Write(data.AddPrice);
                for (int j = 0; j < data.Covers.Count; j++)
                {
                    AlbumCoverPriceData coverData = (AlbumCoverPriceData) data.Covers[j];
                    bw.Write((int) PriceTypes.AlbumCover);
                    bw.Write(coverData.Material);
                    bw.Write(coverData.Color);
                    bw.Write(coverData.Price);
                }
                for (int k = 0; k < data.FinishingMethods.Count; k++)
                {
                    AlbumFinishingPriceData finishingData = (AlbumFinishingPriceData) data.FinishingMethods[k];
                    bw.Write((int) PriceTypes.AlbumFinishing);
                    bw.Write(finishingData.Name);
                    bw.Write(finishingData.Price);
                }
            }
        }

        protected void WriteCustomers(BinaryWriter bw, PriceGroup group)
        {
            PriceTypes customer = PriceTypes.Customer;
            for (int i = 0; i < group.Customers.Count; i++)
            {
                string str = (string) group.Customers[i];
                bw.Write((int) customer);
                bw.Write(str);
            }
        }

        protected void WriteNonPrintablePrices(BinaryWriter bw)
        {
            PriceTypes nonPrintable = PriceTypes.NonPrintable;
            for (int i = 0; i < this.m_nonPrintablePrices.Count; i++)
            {
                NonPrintablePriceData data = (NonPrintablePriceData) this.m_nonPrintablePrices[i];
                bw.Write((int) nonPrintable);
                bw.Write((int) data.ItemType);
                bw.Write(data.Name);
                bw.Write(data.Price);
            }
        }

        protected void WritePicturePrices(BinaryWriter bw, PriceGroup group)
        {
            PriceTypes singlePictures = PriceTypes.SinglePictures;
            for (int i = 0; i < group.PicturePrices.Count; i++)
            {
                PicturePriceData data = (PicturePriceData) group.PicturePrices[i];
                bw.Write((int) singlePictures);
                bw.Write((int) data.OutputType);
                bw.Write((int) data.PaperSurface);
                bw.Write(data.Name);
                if (data.OutputType == OutputTypes.Pictures)
                {
                    bw.Write(data.InchName);
                }
                bw.Write(data.Price);
            }
        }

        protected void WriteShipmentPrices(BinaryWriter bw)
        {
            PriceTypes shipment = PriceTypes.Shipment;
            for (int i = 0; i < this.m_shipmentPrices.Count; i++)
            {
                ShipmentPriceData data = (ShipmentPriceData) this.m_shipmentPrices[i];
                bw.Write((int) shipment);
                bw.Write(data.Method);
                bw.Write(data.Price);
            }
        }

        /// <summary>
        /// Compares the method name with ordinal, case-sensitive equality and returns the first
        /// match; an unknown method costs 0.0, the same as one that is actually priced at zero.
        /// </summary>
        public double GetShipmentPrice(string shipment)
        {
            for (int i = 0; i < this.ShipmentPrices.Count; i++)
            {
                ShipmentPriceData data = (ShipmentPriceData) this.ShipmentPrices[i];
                if (data.Method == shipment)
                {
                    return data.Price;
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Returns the price of the first entry of the given type, or 0.0 when that type has no
        /// entry.
        /// </summary>
        public double GetNonPrintablePrice(NonPrintablePriceData.NonPrintableTypes nonPrintableType)
        {
            for (int i = 0; i < this.NonPrintablePrices.Count; i++)
            {
                NonPrintablePriceData data = (NonPrintablePriceData) this.NonPrintablePrices[i];
                if (data.ItemType == nonPrintableType)
                {
                    return data.Price;
                }
            }
            return 0.0;
        }

        public double AutoColorCorrectPrice
        {
            get
            {
                return this.GetNonPrintablePrice(NonPrintablePriceData.NonPrintableTypes.AutoColorCorrect);
            }
        }

        public double CDPrice
        {
            get
            {
                return this.GetNonPrintablePrice(NonPrintablePriceData.NonPrintableTypes.CDOutput);
            }
        }

        public ArrayList Groups
        {
            get
            {
                return this.m_groups;
            }
            set
            {
                this.m_groups = value;
            }
        }

        public double ProColorCorrectPrice
        {
            get
            {
                return this.GetNonPrintablePrice(NonPrintablePriceData.NonPrintableTypes.ProColorCorrect);
            }
        }

        public bool SamePriceAllPapers
        {
            get
            {
                return this.m_samePriceAllPapers;
            }
            set
            {
                this.m_samePriceAllPapers = value;
            }
        }

        /// <summary>
        /// Gives group 0's album list when any group exists, so changes to the returned list change
        /// that group; otherwise gives the class's own list.
        /// </summary>
        public ArrayList AlbumPrices
        {
            get
            {
                if (this.m_groups.Count > 0)
                {
                    return ((PriceGroup) this.m_groups[0]).AlbumPrices;
                }
                return this.m_albumPrices;
            }
        }

        public ArrayList NonPrintablePrices
        {
            get
            {
                return this.m_nonPrintablePrices;
            }
            set
            {
                this.m_nonPrintablePrices = value;
            }
        }

        /// <summary>
        /// Like AlbumPrices, gives group 0's picture list when groups exist, otherwise the list
        /// ReadPrices resets.
        /// </summary>
        public ArrayList PicturePrices
        {
            get
            {
                if (this.m_groups.Count > 0)
                {
                    return ((PriceGroup) this.m_groups[0]).PicturePrices;
                }
                return this.m_picturePrices;
            }
        }

        public ArrayList ShipmentPrices
        {
            get
            {
                return this.m_shipmentPrices;
            }
            set
            {
                this.m_shipmentPrices = value;
            }
        }

        /// <summary>
        /// These values are the int32 tags stored in the file; renumbering them stops existing
        /// files from being read back correctly. Group must remain 0, because WritePrices writes
        /// that literal.
        /// </summary>
        public enum PriceTypes
        {
            Group = 0,
            SinglePictures = 1,
            Album = 2,
            AlbumCover = 3,
            Shipment = 4,
            NonPrintable = 5,
            Customer = 6,
            AlbumFinishing = 7
        }
    }
}
