/*
 * Fills combo boxes over the given ODBC connection: customers are read through DBContact and
 * output sets through DBOutputSet. Each entry is a NameIDData that pairs the record ID with its
 * display text. Entries are appended to whatever the combo already holds, and the first item is
 * selected afterwards.
 */
using System.Data.Odbc;

using System.Collections;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace TelbeLia.Database
{
    public class DBUIUtil
    {
        public DBUIUtil()
        {
        }

        public static void InitCustomersCombo(ComboBox combo, OdbcConnection conn)
        {
            DBContact db = new DBContact(conn);

            ArrayList custs = new ArrayList();
            db.ReadCustomers(custs);

            // This ID 0 entry always comes first, so selecting index 0 below picks it rather than
            // a real customer.
            combo.Items.Add(new NameIDData(0, ApplicationTexts.Global.Text(100)));
            for (int ii = 0; ii < custs.Count; ii++)
            {
                CustomerData cust = (CustomerData)custs[ii];
                combo.Items.Add(new NameIDData(cust.ID, cust.NameDisplay()));
            }
            combo.SelectedIndex = 0;

        }

        public static void InitOutputsetsCombo(ComboBox combo, OdbcConnection conn, UnitTypes unit)
        {
            DBOutputSet db = new DBOutputSet(conn);

            ArrayList outs = new ArrayList();
            db.ReadOutputSets(outs);

            for (int ii = 0; ii < outs.Count; ii++)
            {
                OutputSetData outset = (OutputSetData)outs[ii];
                string size = "";
                // Any unit other than Inch falls back to the centimetre text.
                if (unit == UnitTypes.Inch)
                    size = outset.InchDisplay;
                else
                    size = outset.CmDisplay;

                combo.Items.Add(new NameIDData(outset.ID, size));
            }
            // With no output sets and an empty combo there is no index 0, so nothing is
            // selected then.
            if (combo.Items.Count > 0)
                combo.SelectedIndex = 0;
        }
    }
}
