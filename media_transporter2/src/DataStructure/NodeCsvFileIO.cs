/*
 * Reads and writes the device list as CSV lines of MAC address, host name, alias and
 * space-separated tags. Export writes every node of a NodeManager, sorted by MAC address.
 * GetImportList parses a file line by line through NodeCsvRecord.TryParse and collects only
 * devices whose MAC is not already known, together with their tags. A line that fails validation
 * is skipped rather than stopping the import.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MvdsRpc;

namespace media_transporter2.DataStructure
{
    internal class NodeCsvFileIO
    {
        /// <summary>
        /// export as CSV file
        /// </summary>
        /// <param name="filename"></param>
        public static void Export(NodeManager nodeMgr, string filename)
        {
            using (StreamWriter sw = new StreamWriter(filename, false, Encoding.UTF8))
            {
                // The leading # makes this header a comment line, which TryParse skips when the
                // file is read back.
                sw.WriteLine("# MAC Address, Host name or IP Address, Name of Device, Tags");

                // Tags are joined with single spaces, matching the space split in TryParse.
                foreach (StbNodeInfo node in nodeMgr.Nodes.OrderBy(n => n.MacAddr).ToArray())
                {
                    // 先方の都合、MacAddressの区切り文字を削除する
                    sw.WriteLine(node.MacAddr.ToStringWithoutSeparator() + "," + node.HostName + "," + node.Alias + "," + nodeMgr.GetAttachedTagNames(node.MacAddr, " "));
                }
            }
        }

        /// <summary>
        /// get device list from iScheduleStation Device List file.
        /// Note : Nodeの追加は現在機能が充実してないので、この機能経由で。
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="nodeList"></param>
        /// <param name="tagList"></param>
        public static bool GetImportList(NodeManager nodeMgr, string filename, List<StbNodeInfo> nodeList, Dictionary<MacAddress, List<string>> tagList)
        {
            // Becomes true once any line parses, even if every parsed device is already known and
            // nothing is added.
            bool result = false;

            var nodes = nodeMgr.Nodes;

            // open CSV file as stream.
            using (StreamReader sr = new StreamReader(filename, System.Text.Encoding.Default, true))
            {
                // The reader uses Encoding.Default with byte-order-mark detection. A file with a
                // BOM is read in that encoding, and otherwise in the system's default code page.
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    NodeCsvRecord rec;
                    if (NodeCsvRecord.TryParse(line, out rec))
                    {
                        result = true;
                        
                        // ProjectにあるMacAddressと一致しないなら、追加

                        var mAddr = rec.MacAddress;
                        // Matching is by MAC only. A known MAC with a different host name or alias
                        // is ignored, not updated.
                        var node = nodes.FirstOrDefault(n => n.MacAddr.Equals(mAddr));
                        if (node == null)
                        {
                            var deviceItem = new StbNodeInfo(rec.MacAddress, rec.Hostname);
                            deviceItem.Alias    = rec.Alias;
                            nodeList.Add(deviceItem);

							// tagList is optional. When it is null, only nodes are collected.
							if (tagList != null)
							{
								tagList.Add(rec.MacAddress, new List<string>(rec.TagNames));
							}
                        }
                    }
                }                
            }

            return result;
        }
    }

	/// <summary>
	/// NodeのCSVのレコードを扱う。
	/// </summary>
	internal class NodeCsvRecord
	{
		public MacAddress MacAddress;
		public string Hostname;
		public string Alias;
		public string[] TagNames;

		/// <summary>
		/// 文字列を解析してこのレコードのデータに登録する。
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool TryParse(string s, out NodeCsvRecord record)
		{
			record = null;

			// Blank lines and lines whose first character is # are rejected as non-records.
			if (string.IsNullOrWhiteSpace(s) || s[0] == '#') { return false; }      // コメント行はスキップ

			string[] items = s.Split(new char[] { ',' });
			// Fewer than four fields rejects the line. Fields after the fourth are ignored.
			if (items.Length < 4) { return false; }       // item数が不正

			var nrec = new NodeCsvRecord();

			if (!MacAddress.TryParse(items[0], out nrec.MacAddress)) { return false; }
			nrec.Hostname = items[1];
			if (!StbNodeInfo.IsValidHostName(nrec.Hostname)) { return false; }
			nrec.Alias = items[2];
			if (!StbNodeInfo.IsValidAliasName(nrec.Alias)) { return false; }
			// The split yields at most NodeManager.MaxTagCount pieces. With a limit of 3, "a b c
			// d" yields "a", "b" and "c d", and that last piece, space included, must then pass
			// IsValidTagName.
			nrec.TagNames = items[3].Split(new char[] { ' ' }, NodeManager.MaxTagCount, StringSplitOptions.RemoveEmptyEntries);
			foreach (var tag in nrec.TagNames)
			{
				if (!NodeTag.IsValidTagName(tag)) { return false; }
			}

			// record stays null for every rejected line. It is set only after all checks pass.
			record = nrec;
			return true;
		}
	}
}
