/*
 * Stores the album specification for each order in Album_Order and that order's shipments in
 * Album_Order_Shipment. Each public method hands its private Internal counterpart to a DBTable
 * helper by method name, along with a delegate type describing its parameters and an argument
 * array in the same order. That string, the delegate type and the array must stay in step with the
 * Internal method's name and signature. The Internal methods build SQL with numeric values inlined
 * and text values bound as ODBC parameters, and they report failure as false after printing the
 * exception. Reading fills a caller-supplied AlbumOrderData rather than returning a new object.
 */
using System;
using System.Data;
using System.Data.Odbc;
using TelbeLia.Objects;
using TelbeLia.Database;

namespace TelbeLia.Database
{
    public class DBAlbumOrder : DBTable
    {
        public DBAlbumOrder(OdbcConnection connection) : base(connection)
        { 
        }

        public bool ReadAlbumOrder(Int64 orderId, AlbumOrderData albumOrderData)
        {
            return SafeInvokeBoolCommand(
                    typeof(Bool_L_AOD), "InternalReadAlbumOrder",
                    new Object[] { orderId, albumOrderData },
                    false);
        }

        /// <summary>
        /// Returns false when no row exists for the order or when reading throws. The reader is
        /// closed on both the success and no-row paths.
        /// </summary>
        private bool InternalReadAlbumOrder(Int64 orderId, AlbumOrderData albumOrderData)
        {
            try
            {
                string cmdStr = @"select * from Album_Order where Order_Id = " + orderId;

                OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
                OdbcDataReader myReader = myCommand.ExecuteReader();

                if (ReadAlbumOrderData(albumOrderData, myReader) == false)
                {
                    myReader.Close();
                    return false;
                }

                myReader.Close();
            }
            catch (Exception ex)
            {
                // This prints the full exception, while ReadAlbumOrderData prints only the
                // message.
                Console.WriteLine(ex.ToString());
                return false;
            }
            return true; ;
        }

        public bool NewAlbumOrder(Int64 orderId, AlbumOrderData albumOrderData)
        {
            return SafeInvokeBoolCommand(
                    typeof(Bool_L_AOD), "InternalNewAlbumOrder",
                    new Object[] { orderId, albumOrderData });
        }

        private bool InternalNewAlbumOrder(Int64 orderId, AlbumOrderData albumOrderData)
        {
            bool created = false;

            string cmdStr = "insert into";
            cmdStr += "  Album_Order (Order_Id, Product_Name, Cover_Material, Cover_Color, Finishing, Page_Number, Is_Sample_Album) ";
            // ODBC placeholders are positional, so the four parameters below must be added in the
            // same order as the ? marks; the names given to AddWithValue are not used for
            // matching. For example, MiddlePageCount 24 and SampleAlbum true end the statement
            // with ", ?, 24, 1)".
            cmdStr += "values (" + orderId + ", ?, ?, ?, ?, " + albumOrderData.MiddlePageCount + ", " + (albumOrderData.SampleAlbum == true ? 1 : 0) + ")";
            
            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            myCommand.Parameters.AddWithValue("@Product_Name", albumOrderData.PhysicalAlbumName);
            myCommand.Parameters.AddWithValue("@Cover_Material", albumOrderData.CoverMaterial);
            myCommand.Parameters.AddWithValue("@Cover_Color", albumOrderData.CoverColor);
            myCommand.Parameters.AddWithValue("@Finishing", albumOrderData.Finishing);
            try
            {
                // Exactly one inserted row means success; an insert the database rejects throws,
                // is printed and returns false.
                if (myCommand.ExecuteNonQuery() == 1)
                {
                    created = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return created;
        }

        public bool UpdateAlbumOrder(Int64 orderId, AlbumOrderData albumOrderData)
        {
            return SafeInvokeBoolCommand(
                    typeof(Bool_L_AOD), "InternalUpdateAlbumOrder",
                    new Object[] { orderId, albumOrderData });
        }

        /// <summary>
        /// Rewrites every specification column for the order. Returns false when no row has that
        /// Order_Id, since zero affected rows is not success.
        /// </summary>
        private bool InternalUpdateAlbumOrder(Int64 orderId, AlbumOrderData albumOrderData)
        {
            bool retVal = false;

            string cmdStr = "update Album_Order set ";
            cmdStr += "Product_Name=?";
            cmdStr += ", Cover_Material=?";
            cmdStr += ", Cover_Color=?";
            cmdStr += ", Finishing=?";
            cmdStr += ", Page_Number=" + albumOrderData.MiddlePageCount;
            cmdStr += ", Is_Sample_Album=" + (albumOrderData.SampleAlbum == true ? 1 : 0);
            cmdStr += " where Order_Id=" + orderId;

            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            myCommand.Parameters.AddWithValue("@Product_Name", albumOrderData.PhysicalAlbumName);
            myCommand.Parameters.AddWithValue("@Cover_Material", albumOrderData.CoverMaterial);
            myCommand.Parameters.AddWithValue("@Cover_Color", albumOrderData.CoverColor);
            myCommand.Parameters.AddWithValue("@Finishing", albumOrderData.Finishing);
            try
            {
                if (myCommand.ExecuteNonQuery() == 1)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return retVal;
        }

        public bool UpdateSampleAlbum(Int64 orderId, bool sampleAlbum)
        {
            return SafeInvokeBoolCommand(
                    typeof(Bool_L_B), "InternalUpdateSampleAlbum",
                    new Object[] { orderId, sampleAlbum });
        }

        private bool InternalUpdateSampleAlbum(Int64 orderId, bool sampleAlbum)
        {
            bool retVal = false;

            string cmdStr = "update Album_Order set ";
            // Stores the flag as 1 or 0, matching how ReadAlbumOrderData reads any nonzero value
            // as true.
            cmdStr += "Is_Sample_Album=" + (sampleAlbum == true ? 1 : 0);
            cmdStr += " where Order_Id=" + orderId;

            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            try
            {
                if (myCommand.ExecuteNonQuery() == 1)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return retVal;
        }


        public void RemoveAlbumOrder(Int64 orderId)
        {
            SafeInvokeVoidCommand(typeof(Void_L), "InternalRemoveAlbumOrder", new Object[] { orderId });
        }

        /// <summary>
        /// Deletes the order's album row, then every shipment row recorded for the same order by
        /// NewShippedCustomer.
        /// </summary>
        private void InternalRemoveAlbumOrder(Int64 orderId )
        {
            string cmdStr = "DELETE FROM Album_Order WHERE Order_Id = " + orderId + " ";
            RunCommand(cmdStr);

            cmdStr = "DELETE FROM Album_Order_Shipment WHERE Order_Id = " + orderId + " ";
            RunCommand(cmdStr);
        }

        /// <summary>
        /// Consumes only the first row of the reader; returns false if there is none or if a column
        /// read throws.
        /// </summary>
        protected bool ReadAlbumOrderData(AlbumOrderData albumOrderData, OdbcDataReader myReader)
        {
            try
            {
                if (myReader.Read())
                {
                    // Fields are assigned one at a time, so an exception partway through leaves
                    // earlier fields of albumOrderData already overwritten while the method
                    // returns false.
                    albumOrderData.PhysicalAlbumName = myReader.GetString(myReader.GetOrdinal("Product_Name"));
                    albumOrderData.CoverMaterial = myReader.GetString(myReader.GetOrdinal("Cover_Material"));
                    albumOrderData.CoverColor = myReader.GetString(myReader.GetOrdinal("Cover_Color"));
                    albumOrderData.Finishing = myReader.GetString(myReader.GetOrdinal("Finishing"));
                    // Page_Number maps to MiddlePageCount. Is_Sample_Album is read as an integer,
                    // where 0 means false and any other value means true.
                    albumOrderData.MiddlePageCount = myReader.GetInt32(myReader.GetOrdinal("Page_Number"));
                    albumOrderData.SampleAlbum = (myReader.GetInt32(myReader.GetOrdinal("Is_Sample_Album")) == 0 ? false : true);
                }
                else return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
            return true;
        }

        public bool NewShippedCustomer(Int64 orderId, Int64 customerID, Int64 copies, string shipMethod)
        {
            return SafeInvokeBoolCommand(
                    typeof(Bool_L_L_L_S), "InternalNewShippedCustomer",
                    new Object[] { orderId, customerID, copies, shipMethod });
        }

        /// <summary>
        /// Adds one shipment row; nothing here stops several rows for the same order and customer.
        /// </summary>
        private bool InternalNewShippedCustomer(Int64 orderId, Int64 customerID, Int64 copies, string shipMethod)
        {
            bool created = false;

            string cmdStr = "insert into  Album_Order_Shipment (Order_Id, Customer_Id, Copies, Shipment_Method) values (" + orderId + ", " + customerID + ", " + copies + ", ?)";
                
            OdbcCommand myCommand = new OdbcCommand(cmdStr, m_connection);
            myCommand.Parameters.AddWithValue("@Shipment_Method", shipMethod);
            try
            {
                if (myCommand.ExecuteNonQuery() == 1)
                {
                    created = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return created;

        }
    }
    }
