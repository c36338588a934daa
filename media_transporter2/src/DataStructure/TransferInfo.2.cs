/*
 * Tracks transfer progress as file and byte totals set up front, against running counts. Bytes of
 * the file in flight are held apart from completed bytes until OnCurrentFileTransferComplete folds
 * them in.
 */
using System;
using System.Collections.Generic;
using MvdsRpc.Utilities;
using System.ServiceModel;

namespace media_transporter2.DataStructure
{
    // ファイル転送の進捗情報

    public class TransferInfo
    {
        protected int totalFiles;
        protected int proceedFiles;

        protected Int64 totalSize; // [byte]
        protected Int64 proceedSize; // [byte]
        /// <summary>
        /// Bytes sent so far of the file in flight. OnCurrentFileTransferComplete resets it to
        /// zero.
        /// </summary>
        protected Int64 proceedCurrentFileSize;

        public List<string> TransferTargetFiles; // 本端末にとっての「受領ファイル名」
        public SxFileInfo[] RemoteFiles; // 本端末にとっての「送信ファイル名」

        public int TotalFiles { get { return totalFiles; } }
        public int ProceedFiles { get { return proceedFiles; } }

        public Int64 TotalSize { get { return totalSize; } }
        /// <summary>
        /// Completed files plus the partial current file. Example: 400 completed bytes and 100 in
        /// flight give 500.
        /// </summary>
        public Int64 ProceedSize { get { return proceedSize + proceedCurrentFileSize; } }
        public Int64 ProceedCurrentFileSize
        { 
            get
            { 
                return proceedCurrentFileSize; 
            } 
            set 
            { 
                proceedCurrentFileSize = value; 
            }
        }

        public double ProceedRatio
        {
            get
            {
                // Returns 0 when no total is set, which avoids division by zero. Example: 500 of
                // 1000 bytes gives 0.5.
                if ((ProceedSize == 0) || (totalSize == 0)) return 0.0;
                return ((double)ProceedSize / (double)totalSize);
            }
        }

        public TransferInfo()
        {
            TransferTargetFiles = new List<string>();
            Clear();
        }

        public void Clear()
        {
            // RemoteFiles is left untouched here.
            TransferTargetFiles.Clear();
            totalFiles = 0;
            proceedFiles = 0;
            totalSize = 0;
            proceedSize = 0;
            proceedCurrentFileSize = 0;
        }

        /// <summary>
        /// Sets only the totals; progress counters keep their values unless Clear runs first.
        /// </summary>
        public void SetTransferTotal(int numFiles, Int64 size)
        {
            totalFiles = numFiles;
            totalSize = size;
        }
        public int OnCurrentFileTransferComplete()
        {
            proceedSize += proceedCurrentFileSize;
            proceedCurrentFileSize = 0;
            proceedFiles += 1;
            // Returns the files still to go. Example: 5 total and the third completing returns 2.
            return (totalFiles - proceedFiles);
        }
    }
}
