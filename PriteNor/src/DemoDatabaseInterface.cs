/*
 * Tracks a per-computer demo quota in a remote MySQL table keyed by this machine's MAC address,
 * and shows a message box and exits the application when the network, the database or the quota
 * fails. The constructor picks the host, credentials, database, table and column names from the
 * TelveNor value passed in. RemainingDemosAllowed and IncrementCompletedDemos each open the shared
 * databaseConnection through ConnectToDemoServer, run their queries and close it again.
 * IncrementCompletedDatabaseDemos and CreateDemoDatabaseEntryForThisComputer expect that
 * connection to be open already. The remainingDemos value stored by RemainingDemosAllowed is the
 * count that RunPurchaseMessage later shows.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Net;

using MySQLDriverCS;

using System.ComponentModel.Design.Serialization;

namespace PriteNor {
	public class DemoDatabaseInterface {

		MySQLConnection databaseConnection;
		string			computerMacAddress;
		string			demoHost;
		string			demoLogin;
		string			demoPassword;
		string			demoDatabase;
		string			demoTable;
		string			tablePrimaryKey;
		string			keyDemosMade;
		TelveNor demoApplication;
		int				remainingDemos;
		int				maximumDemos;

		public DemoDatabaseInterface ( TelveNor application ) {
			demoApplication = application;
			computerMacAddress = HardwareUtilities.RawMACAddress ( );
			remainingDemos = 0;

			// Only two TelveNor values are handled; for any other value the connection strings
			// stay null and maximumDemos stays 0.
			switch( application ) {
				case TelveNor.PROXYMILL:
					demoHost		= "activation.vendor.example";
					demoLogin		= "<DEMO_DB_LOGIN>";
					demoPassword	= "<DEMO_DB_PASSWORD>";
					maximumDemos	= 100;
					demoDatabase	= "proxymilldemo";
					demoTable		= "clientComputer";
					tablePrimaryKey = "macaddress";
					keyDemosMade	= "proxiesMade";
					break;
				case TelveNor.SHOTPUT_PRO:
					demoHost		= "activation.vendor.example";
					demoLogin		= "<DEMO_DB_LOGIN>";
					demoPassword	= "<DEMO_DB_PASSWORD>";
					maximumDemos	= 10;
					demoDatabase	= "shotputprodemo";
					demoTable		= "clientComputer";
					tablePrimaryKey = "macaddress";
					keyDemosMade	= "demosMade";
					break;
			}
		}

		/// <summary>
		/// Backslashes are doubled first, so the backslashes added for quotes are not doubled
		/// again; for example a'b becomes a\'b. Null is returned unchanged.
		/// </summary>
		static string EscapeSqlValue ( string value ) {
			if ( value == null )
				return value;
			return value.Replace ( "\\", "\\\\" ).Replace ( "'", "\\'" ).Replace ( "\"", "\\\"" );
		}

		public void KillNonConnectedApp ( ) {
			var title = TelveNors.ApplicationTitle ( demoApplication );
			var msg = string.Format ( 
				"{0} requires an internet connection.\n" 
				+ "Please check your connection and try again.", title );
			// The blank maximized, topmost form becomes the owner of the message box.
			Form blankForm = new Form ( );
			blankForm.WindowState = FormWindowState.Maximized;
			blankForm.TopMost = true;
			MessageBox.Show ( (IWin32Window)blankForm, msg, "Connection Error", MessageBoxButtons.OK );
			// Application.Exit returns to the caller, so code after a Kill call still runs until
			// the message loop ends.
			Application.Exit ( );
		}

		public void KillForFailedDatabaseConnection ( ) {
			var title = TelveNors.ApplicationTitle ( demoApplication );
			var msg = string.Format (
				"{0} demo could not communicate with the proper databases.\n"
				+ "Please check your connection and try again", title );
			MessageBox.Show ( msg, "Connection Error", MessageBoxButtons.OK );
			Application.Exit ( );
		}

		public void KillForExceededQuota ( ) {
			var title = TelveNors.ApplicationTitle ( demoApplication );
			var msg = string.Format (
				"The alloted number of demos has been exceeded.\n"
				+ "To purchase a full version of {0}, please visit\n"
				+ "www.vendor.example", title );
			MessageBox.Show ( msg, "Demo Quota Exceeded", MessageBoxButtons.OK );
			Application.Exit ( );
		}

		public void RunPurchaseMessage ( ) {
			var title = TelveNors.ApplicationTitle ( demoApplication );
			// A stored count above maximumDemos makes remainingDemos negative, for example 10 - 12
			// = -2, and that is shown as 0.
			int quota = remainingDemos;
			if ( quota < 0 )
				quota = 0;
			var msg = string.Format (
				"Thank you for trying {0}!\n" 
				+ "This Demo will allow {1} more demonstration(s).\n"
				+ "Would you now like to purchase?", title, quota );
			DialogResult dr = MessageBox.Show ( msg, string.Format ( "{0} Demo", title ), MessageBoxButtons.YesNo );
			if ( dr == DialogResult.Yes ) {
				Process.Start ( TelveNors.ProductPageUrl ( demoApplication ) );
			}
		}

		public bool ConnectToDemoServer ( ) {
			// check for internet connection using "www.google.com"
			try {
				// Any failure to resolve the name returns false before the database is tried.
				Dns.GetHostEntry ( "www.google.com" );
			} catch {
				return false;
			}
			try {
				// setup and test the database connection
				databaseConnection = new MySQLConnection ( new MySQLConnectionString ( demoHost, demoDatabase, demoLogin, demoPassword ).AsString );
				databaseConnection.Open ( );
				// Open can return without throwing and still leave the connection in a state other
				// than Open; that case is closed and reported as false.
				if ( databaseConnection.State != ConnectionState.Open ) {
					databaseConnection.Close ( );
					return false;
				}
			} catch ( Exception dbEx ) {
				Console.WriteLine ( dbEx.Message );
				return false;
			}
			return true;
		}

		public void DisconnectFromDemoServer ( ) {
			try {
				// Close errors are swallowed, including the case where databaseConnection was
				// never assigned.
				databaseConnection.Close ( );
			} catch {
			}
		}

		public bool TestDatabaseConnection ( ) {
			if ( ConnectToDemoServer ( ) == false ) {
				return false;
			}
			DisconnectFromDemoServer ( );
			return true;
		}
		/// <summary>
		/// Reads the first column of the first row and closes the reader. The value must box an
		/// int, so no row, a null column or another numeric type lands in the catch and yields 0.
		/// </summary>
		public int CombQueryResultForRemainingDemosAllowed ( MySQLDataReader reader ) {
			try {
				reader.Read ( );
				object proxiesDone = reader.GetValue ( 0 );
				reader.Close ( );

				return (int)proxiesDone;
			} catch {
			}
			return 0;
		}


		/// <summary>
		/// Inserts a row holding only this computer's MAC address, so the count column takes the
		/// table's default. The method always returns true, and an insert error propagates to the
		/// caller.
		/// </summary>
		public bool CreateDemoDatabaseEntryForThisComputer ( ) {
			string query = 
				String.Format ( "INSERT INTO {0} ({1}) VALUES('{2}') "
					, demoTable, tablePrimaryKey, EscapeSqlValue ( computerMacAddress ) );
			MySQLCommand command = new MySQLCommand ( query, databaseConnection );
			command.ExecuteNonQuery ( );

			return true;
		}

		public int RemainingDemosAllowed ( ) {

			if ( ConnectToDemoServer ( ) == false ) {
				return 0;
			}

			int proxiesDone = 0;
			string query = String.Format ( "SELECT {0} FROM {1} WHERE {2} = \"{3}\" ",
				keyDemosMade, demoTable, tablePrimaryKey, EscapeSqlValue ( computerMacAddress ) );
			try {
				// combine the query
				MySQLCommand command = new MySQLCommand ( query, databaseConnection );
				MySQLDataReader reader = command.ExecuteReaderEx ( );
				//if this computer is already listed, we read the demos made
				//otherwise, we create a new entry for it;
				if ( reader.HasRows ) {
					// Despite its name, proxiesDone holds the remaining count here: with
					// maximumDemos 10 and a stored count of 3, it becomes 7.
					proxiesDone = maximumDemos - CombQueryResultForRemainingDemosAllowed ( reader );
				} else {
					// A newly inserted computer is given the full maximumDemos.
					if ( CreateDemoDatabaseEntryForThisComputer ( ) )
						proxiesDone = maximumDemos;
					else 
						proxiesDone = 0; // we couldnt create anentry here :(
				}
				remainingDemos = proxiesDone;
				DisconnectFromDemoServer ( );
				return remainingDemos;
			} catch {
			}
			// On any exception the method returns 0 and remainingDemos keeps its earlier value.
			return 0;
		}

		/// <summary>
		/// Incremements the completed demos.
		/// </summary>
		/// <returns><c>true</c>, if this computer was queried successfully, <c>false</c> if the query falied.</returns>
		/// <param name="incrementValue">Increment value.</param>
		public bool IncrementCompletedDatabaseDemos ( int incrementValue ) {

			// This method needs databaseConnection to be open already, which
			// IncrementCompletedDemos ensures. The select runs outside the try, so its errors
			// propagate to the caller.
			string query = String.Format ( "SELECT {0} FROM {1} WHERE {2} = \"{3}\" ",
				keyDemosMade, demoTable, tablePrimaryKey, EscapeSqlValue ( computerMacAddress ) );

			// combine the query
			MySQLCommand command = new MySQLCommand ( query, databaseConnection );
			MySQLDataReader reader = command.ExecuteReaderEx ( );

			//here we read the result of the last query: number of demos already done.
			try {
				reader.Read ( );

				int completedQuantity = (int)(reader.GetValue ( 0 ));
				// The new total is computed here, not in SQL: a stored 3 with an incrementValue of
				// 2 writes 5.
				completedQuantity += incrementValue;
				query = String.Format ( "UPDATE {0} SET {1} = {2} WHERE {3} = \"{4}\" ",
					demoTable, keyDemosMade, completedQuantity, tablePrimaryKey, EscapeSqlValue ( computerMacAddress ) );

				command = new MySQLCommand ( query, databaseConnection );
				command.ExecuteNonQuery ( );
				return true;
			} catch {
			}
			return false;
		}

		public void IncrementCompletedDemos ( int incrementValue ) {
			if ( ConnectToDemoServer ( ) == false ) {
				KillNonConnectedApp ( );
				return;
			}

			// A connection failure exits with the internet message, and a failed read or update
			// exits with the database message.
			if ( !IncrementCompletedDatabaseDemos ( incrementValue ) ) {
				KillForFailedDatabaseConnection ( );
			}
			// This still runs after KillForFailedDatabaseConnection, because Application.Exit
			// returns.
			DisconnectFromDemoServer ( );
		}

	}
}
