/*
 * Parses one CSV line into a MAC address, host name, alias and tags. The whole line is rejected if
 * any part fails its validation check.
 */
using System;
namespace media_transporter2.DataStructure
{
	internal class NodeCsvRecord
	{
		public MvdsRpc.MacAddress MacAddress;

		public string Hostname;

		public string Alias;

		public string[] TagNames;

		public static bool TryParse(string s, out NodeCsvRecord record)
		{
			record = null;
			// Blank lines and lines starting with # are not records.
			if (string.IsNullOrWhiteSpace(s) || s[0] == '#')
			{
				return false;
			}
			string[] array = s.Split(new char[]
			{
				','
			});
			// Columns past the fourth are ignored.
			if (array.Length < 4)
			{
				return false;
			}
			NodeCsvRecord nodeCsvRecord = new NodeCsvRecord();
			if (!MvdsRpc.MacAddress.TryParse(array[0], out nodeCsvRecord.MacAddress))
			{
				return false;
			}
			nodeCsvRecord.Hostname = array[1];
			if (!StbNodeInfo.IsValidHostName(nodeCsvRecord.Hostname))
			{
				return false;
			}
			nodeCsvRecord.Alias = array[2];
			if (!StbNodeInfo.IsValidAliasName(nodeCsvRecord.Alias))
			{
				return false;
			}
			// Tags are separated by spaces, with empty entries dropped. The count limit makes the
			// last element hold any remaining text: with a limit of 2, "a b c" gives "a" and "b
			// c", which then faces the tag-name check.
			nodeCsvRecord.TagNames = array[3].Split(new char[]
			{
				' '
			}, NodeManager.MaxTagCount, StringSplitOptions.RemoveEmptyEntries);
			string[] tagNames = nodeCsvRecord.TagNames;
			for (int i = 0; i < tagNames.Length; i++)
			{
				string name = tagNames[i];
				if (!NodeTag.IsValidTagName(name))
				{
					return false;
				}
			}
			record = nodeCsvRecord;
			return true;
		}
	}
}
