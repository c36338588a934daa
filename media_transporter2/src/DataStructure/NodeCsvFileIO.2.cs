/*
 * Writes device nodes to a CSV file and reads one back into lists of nodes to add. Export sorts by
 * MAC address and writes address, host name, alias and space-separated tags. GetImportList parses
 * each line with NodeCsvRecord and collects only nodes whose address is not already in the
 * manager. It only reads from NodeManager and leaves it unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
namespace media_transporter2.DataStructure
{
	internal class NodeCsvFileIO
	{
		public static void Export(NodeManager nodeMgr, string filename)
		{
			using (StreamWriter streamWriter = new StreamWriter(filename, false, Encoding.UTF8))
			{
				// A comment header. NodeCsvRecord skips lines starting with #, so exported files
				// can be imported again.
				streamWriter.WriteLine("# MAC Address, Host name or IP Address, Name of Device, Tags");
				StbNodeInfo[] sortedNodes = nodeMgr.Nodes.OrderBy((StbNodeInfo n) => n.MacAddr).ToArray<StbNodeInfo>();
				for (int i = 0; i < sortedNodes.Length; i++)
				{
					StbNodeInfo stbNodeInfo = sortedNodes[i];
					// Tags are joined with spaces, matching how NodeCsvRecord splits the fourth
					// column.
					streamWriter.WriteLine(stbNodeInfo.MacAddr.ToStringWithoutSeparator() + "," + stbNodeInfo.HostName + "," + stbNodeInfo.Alias + "," + nodeMgr.GetAttachedTagNames(stbNodeInfo.MacAddr, " "));
				}
			}
		}

		public static bool GetImportList(NodeManager nodeMgr, string filename, List<StbNodeInfo> nodeList, Dictionary<MvdsRpc.MacAddress, List<string>> tagList)
		{
			// Becomes true once any line parses, even if every parsed node already exists and
			// nothing is added.
			bool result = false;
			// Uses Encoding.Default with byte-order-mark detection, so UTF-8 files written by
			// Export are still read as UTF-8.
			using (StreamReader streamReader = new StreamReader(filename, Encoding.Default, true))
			{
				string s;
				while ((s = streamReader.ReadLine()) != null)
				{
					NodeCsvRecord nodeCsvRecord;
					if (NodeCsvRecord.TryParse(s, out nodeCsvRecord))
					{
						result = true;
						StbNodeInfo stbNodeInfo = nodeMgr.Nodes.FirstOrDefault((StbNodeInfo node) => node.MacAddr.Equals(nodeCsvRecord.MacAddress));
						if (stbNodeInfo == null)
						{
							StbNodeInfo stbNodeInfo2 = new StbNodeInfo(nodeCsvRecord.MacAddress, nodeCsvRecord.Hostname);
							stbNodeInfo2.Alias = nodeCsvRecord.Alias;
							nodeList.Add(stbNodeInfo2);
							if (tagList != null)
							{
								// A MAC address that appears twice in the file makes this Add
								// throw, because the dictionary key already exists.
								tagList.Add(nodeCsvRecord.MacAddress, new List<string>(nodeCsvRecord.TagNames));
							}
						}
					}
				}
			}
			return result;
		}
	}
}
