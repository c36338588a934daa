/*
 * Equality comparer for SxFileInfo. An entry with no Fullpath is treated as already holding a
 * remote name, and an entry with a Fullpath is mapped through TransferManager.MakeRemoteName with
 * the project id before names are compared.
 */
using System;
using System.Collections.Generic;
using MvdsRpc.Utilities;

namespace media_transporter2.DataStructure
{
	public class SxFileInfoRemoteNameComparer : EqualityComparer<SxFileInfo>
	{
		public SxFileInfoRemoteNameComparer(string projectSid)
		{
			this.projectSid = projectSid;
		}

		private string projectSid;

		/// <summary>
		/// Hashes the same remote-form name that Equals compares, so a local entry and its matching
		/// remote entry land in the same bucket.
		/// </summary>
		public override int GetHashCode(SxFileInfo obj)
		{
			if (string.IsNullOrEmpty(obj.Fullpath)) {
				return obj.Name.GetHashCode();
			} else {
				return TransferManager.MakeRemoteName(projectSid, obj.Name).GetHashCode();
			}
		}

		public override bool Equals(SxFileInfo x, SxFileInfo y)
		{
			if (string.IsNullOrEmpty(x.Fullpath) && !string.IsNullOrEmpty(y.Fullpath)) {
				return x.Name.Equals(TransferManager.MakeRemoteName(projectSid, y.Name));
			} else if (!string.IsNullOrEmpty(x.Fullpath) && string.IsNullOrEmpty(y.Fullpath)) {
				return TransferManager.MakeRemoteName(projectSid, x.Name).Equals(y.Name);
			} else {
				return x.Name.Equals(y.Name);
			}
		}
	}
}
