/*
 * Writes an exception report to a text file in a Log folder beside the entry assembly, creating
 * the folder when needed. Each call takes the first free file name for the day, and any failure
 * while writing is rethrown as a plain Exception carrying the original's full text.
 */
namespace LANRIVEX
{
	using System;
	using System.IO;
	using System.Reflection;

	public class ErrorReport
	{
		public static void PrintError(Exception e)
		{
			PrintError( e, "" );
		}
		public static void PrintError(Exception e, string comment)
		{
			try
			{

				string exePath = Assembly.GetEntryAssembly().Location;

				// Without a usable path no report is written, and the method returns silently.
				if( exePath == null || exePath == "" )
				{
					return;
				}

				string currentDir = Path.GetDirectoryName( exePath );

				if( currentDir == null || currentDir == "" )
				{
					return;
				}

				string pathSep = Path.DirectorySeparatorChar.ToString();

				if( !currentDir.EndsWith( pathSep ) ) currentDir += pathSep;

				if( !Directory.Exists( currentDir + "Log" ) )
				{
					Directory.CreateDirectory( currentDir + "Log" );
				}

				currentDir = currentDir + "Log" + pathSep + "Foutrapport_" + DateTime.Now.ToString( "yyyyMMdd" ) + "_";
				// Counts up from 1 to the first unused number; if _1 and _2 already exist for the
				// day, the report goes to _3.
				int i = 1;
				while( File.Exists( currentDir + i + @".txt" ) )
				{
					i++;
				}

				StreamWriter file = File.CreateText( currentDir + i + @".txt" );
				file.WriteLine("Error occurs at: " + DateTime.Now.ToString() );
				file.WriteLine("Stacktrace: " + e.StackTrace );
				file.WriteLine("Error: " + e.Message );
				file.WriteLine( comment );
				file.Close();
			}
			catch( Exception ex )
			{
				throw new Exception( ex.ToString() );
			}
		}
	}
}
