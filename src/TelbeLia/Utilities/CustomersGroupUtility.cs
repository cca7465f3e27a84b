/*
 * Lets staff edit customer groups in a list dialog and writes the result back to the contact
 * database. Groups are read into _groups and turned into a dictionary whose key "0" stands for the
 * default group. If the user clicks OK, deletions run first, then renames checked against _groups,
 * then inserts. Each stage passes on the entries it did not act on. The groups are then read
 * again, so Groups reflects the database.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Drawing;
using TelbeLia.Database;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class CustomersGroupUtility
	{
		TelbeLia.Database.DBDatabase _database = null;
		/// <summary>
		/// Holds the groups from the last read. SyncToDictionary_Edit compares names against it, so
		/// it must be filled before syncing.
		/// </summary>
		TelbeLia.Database.NameIDList _groups = new NameIDList();
		public CustomersGroupUtility( TelbeLia.Database.DBDatabase database )
		{
			_database = database;
		}

		public NameIDList Groups
		{
			get {return _groups;}
		}

		/// <summary>
		/// Deletes every group marked as deleted and returns the remaining entries. If a key does
		/// not parse as Int64 or the delete throws, the error goes to debug output and the entry is
		/// dropped.
		/// </summary>
		protected ListEditDlg.StringDictionary SyncToDictionary_Remove( ListEditDlg.StringDictionary dictonary )
		{
			ListEditDlg.StringDictionary retval = new ListEditDlg.StringDictionary();
			if( _database != null )
			{
				DBContact contact = new DBContact(_database.Handle);
				foreach( object item in dictonary)
				{
					if( item != null )
					{
						DictionaryEntry entry = (DictionaryEntry)item;
						if( dictonary.KeyMarkedAsDeleted((string)entry.Key) )
						{
							try
							{
								contact.RemoveContactGroup(Int64.Parse((string)entry.Key));
							}
							catch(Exception ex)
							{
								Debug.WriteLine(ex.ToString());
							}
						}
						else
						{
							retval.Add((string)entry.Key, (string)entry.Value);
						}
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Inserts a group for each entry marked as new, using its value as the name, and returns
		/// the others.
		/// </summary>
		protected ListEditDlg.StringDictionary SyncToDictionary_Add( ListEditDlg.StringDictionary dictonary )
		{
			ListEditDlg.StringDictionary retval = new ListEditDlg.StringDictionary();
			if( _database != null )
			{
				DBContact contact = new DBContact(_database.Handle);
				foreach( object item in dictonary)
				{
					if( item != null )
					{
						DictionaryEntry entry = (DictionaryEntry)item;
						if( dictonary.KeyMarkedAsNew((string)entry.Key) )
							contact.InsertContactGroup((string)entry.Value);
						else
							retval.Add((string)entry.Key, (string)entry.Value);
					}
				}
			}
			return retval;
		}

		protected ListEditDlg.StringDictionary SyncToDictionary_Edit( ListEditDlg.StringDictionary dictonary )
		{
			ListEditDlg.StringDictionary retval = new ListEditDlg.StringDictionary();
			if( _database != null )
			{
				DBContact contact = new DBContact(_database.Handle);
				foreach( object item in dictonary)
				{
					if( item != null )
					{
						DictionaryEntry entry = (DictionaryEntry)item;
						if( !dictonary.KeyMarkedAsNew((string)entry.Key) &&
                                !dictonary.KeyMarkedAsDeleted((string)entry.Key) )
						{
							try
							{
								Int64 id = Int64.Parse((string)entry.Key);
								int index = -1;
								// Finds the position in _groups by linear search; index stays -1
								// if the ID is absent.
								for( int i = 0;i < _groups.Count; i++ )
								{
									if( id == _groups.ID(i) )
									{
										index = i;
										break;
									}
								}

								// The comparison is case-sensitive under the invariant culture, so
								// renaming "Retail" to "RETAIL" is written.
								if(  string.Compare(_groups.Name(index), (string)entry.Value, false, CultureInfo.InvariantCulture) != 0 )
									contact.UpdateContactGroup(id, (string)entry.Value);
							}
							catch(Exception ex)
							{
								Debug.WriteLine(ex.ToString());
							}
						}
						else
							retval.Add((string)entry.Key, (string)entry.Value);
					}
				}
			}
			return retval;
		}

		public void SyncToDictionary( ListEditDlg.StringDictionary dictonary )
		{
			// Drops the default group first, so it never reaches the database.
			dictonary.Remove("0");
			// The calls run innermost first: removal, then edit, then add.
			SyncToDictionary_Add(SyncToDictionary_Edit(SyncToDictionary_Remove(dictonary)));
		}

		public ListEditDlg.StringDictionary BuildDictionary( NameIDList groups )
		{
			ListEditDlg.StringDictionary dictionaryGroups = new ListEditDlg.StringDictionary();
			// Key "0" carries the localized default-group text; the real groups follow, keyed by
			// their decimal ID.
			dictionaryGroups.Add(("0"), ApplicationTexts.Global.Text(103));
			for( int i = 0; i < groups.Count; i++)
				dictionaryGroups.Add( (groups.ID(i)).ToString(), groups.Name(i) );
			return dictionaryGroups;
		}

		public bool EditCustomersGroup()
		{
			bool retval = false;
			if( _database != null )
			{
				ListEditDlg dlg = new ListEditDlg();
				dlg.Text = ApplicationTexts.Global.Text(4555);
				dlg.Icon = null;
				DBContact contact = new DBContact(_database.Handle);
				_groups.Clear();
				contact.ReadContactGroups(_groups);

				dlg.Dictionary = BuildDictionary(_groups);
                
				// One instance guards new, edit and delete, so the default group is protected in
				// all three.
				dlg.NewAccessor = dlg.EditAccessor = dlg.DeleteAccessor = new Accessor();

				// Returns true only when the dialog closes with OK; otherwise nothing is written.
				if( retval = (dlg.ShowDialog() == DialogResult.OK) )
				{
					SyncToDictionary(dlg.Dictionary);

					_groups.Clear();
					contact.ReadContactGroups(_groups);
				}

				dlg.Dispose();
			}

			return retval;
		}

		#region class Accessor
		internal class Accessor : ListEditDlg.IAccessor
		{
			public bool AllowAccess()
			{
				return true;
			}
			public bool AllowAccess(string id)
			{
				bool allow_access = false;
				// Denies only the default key "0" and stores the localized message. The message is
				// never cleared, so it stays empty until the first denial.
				if( !(allow_access = (id != "0")) ) _access_denide_msg = ApplicationTexts.Global.Text(4240);
				return allow_access;
			}
			public string AccessDenideMessage()
			{
				return _access_denide_msg;
			}

			string _access_denide_msg = string.Empty;
		}
		#endregion
	}
}
