using System;
using System.Reflection;
using System.IO;

namespace media_transporter2
{
	/// <summary>
	/// Refers the Assemnbly Attribute values from AssemblyInfo.cs
	/// </summary>
	public class VersionInfo
	{

		public static readonly string	ApplicationVersion = "1.2.0";

		// Properties
		#region Properties
		public static string ApplicationTitle
		{
			get
			{
				// Computed once and cached; reflection is only done on first access.
				if (myApplicationTitle == null)
				{
					myApplicationTitle = GetAssemblyTitle();
				}
				return myApplicationTitle;
			}
		}

		public static string Copyright
		{
			get
			{
				object[] attributes;
				attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				else
				{
					return ((AssemblyCopyrightAttribute)attributes[0]).Copyright + "\r\nAll Rights Reserved.";
				}
			}
		}

		public static string ApplicationSignature
		{
			get
			{
				return ApplicationTitle + " " + ApplicationVersion;
			}
		}

		public static string ApplicationMajorVersion
		{
			get 
			{
				// Example: "1.2.0" gives "1"; a version without a dot, or starting with one, gives
				// an empty string.
				int dotPosition = ApplicationVersion.IndexOf('.');
				if (dotPosition > 0)
				{
					return ApplicationVersion.Substring(0, dotPosition);
				}
				return string.Empty;
			}
		}

		public static string ApplicationRegistorySubKeyName
		{
			get
			{
				// Example: company "C", title "T" and version "1.2.0" give "C\T\1", so installs
				// with the same major version share one key.
				return string.Format(@"{0}\{1}\{2}", AssemblyCompany, ApplicationTitle, ApplicationMajorVersion);
			}
		}
		#endregion 

		#region Atribute Members
		static private string GetAssemblyTitle()
		{
			// Get all Title attributes on this assembly
			object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
			// If there is at least one Title attribute
			if (attributes.Length > 0)
			{
				// Select the first one
				AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
				// If it is not an empty string, return it
				if (titleAttribute.Title != "")
				{
					// An empty title falls back to the executable file name without extension.
					return titleAttribute.Title;
				}
			}
			// If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
			return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
		}

		#region Company
		static private string AssemblyCompany
		{
			get
			{
				// Get all Company attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
		#endregion
		#endregion

		private static string myApplicationTitle = null;
	}
}
