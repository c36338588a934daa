/*
 * Tracks the progress of a multi-file transfer. Callers set the totals with SetTransferTotal,
 * update ProceedCurrentFileSize while a file is being sent, and call OnCurrentFileTransferComplete
 * to add that size to the completed bytes and count the file. ProceedSize and ProceedRatio combine
 * finished and in-progress bytes, and Clear resets all counters and the target file list.
 */
using System;
using System.Collections.Generic;
using MvdsRpc.Utilities;

namespace media_transporter2.DataStructure
{
    // ファイル転送情報
    public class TransferInfo
    {
        protected int totalFiles;       // 全ファイル数
        protected int proceedFiles;     // 転送済ファイル数
        protected long totalSize;       // 全ファイルサイズ
        protected long proceedSize;     // 転送済ファイルサイズ
        protected long proceedCurrentFileSize; // 実行中ファイルの転送済サイズ
        public List<String> TransferTargetFiles;

        public MvdsRpc.Utilities.SxFileInfo[] RemoteFiles;


        public int TotalFiles { get { return totalFiles; } }
        public int ProceedFiles { get { return proceedFiles; } }
        public long TotalSize { get { return totalSize; } }
        /// <summary>
        /// Includes the bytes of the file still in progress, so progress moves between file
        /// completions.
        /// </summary>
        public long ProceedSize { get { return proceedSize + proceedCurrentFileSize; } }
        public long ProceedCurrentFileSize
        {
            get { return proceedCurrentFileSize; }
            set { proceedCurrentFileSize = value; }
        }
        public double ProceedRatio
        {
            get
            {
                // A zero total size returns 0 rather than dividing by zero; for example, 250 of
                // 1000 bytes gives 0.25.
                if (ProceedSize == 0 || totalSize == 0) return 0.0;
                return (double)ProceedSize / (double)totalSize;
            }
        }

        public TransferInfo()
        {
            TransferTargetFiles = new List<string>();
            Clear();
        }
        //　転送対象ファイル一覧、転送済みサイズ、転送済みファイル数、全ファイル数、全ファイルサイズをリセット
        public void Clear()
        {
            TransferTargetFiles.Clear();
            this.totalFiles = 0;
            this.proceedFiles = 0;
            this.totalSize = 0;
            this.proceedSize = 0;
            this.proceedCurrentFileSize = 0;
        }
        //　全転送予定情報（全ファイル数と全ファイルサイズ）を設定
        public void SetTransferTotal(int numFiles, long size)
        {
            this.totalFiles = numFiles;
            this.totalSize = size;
        }
        //　１ファイル分の転送が完了した場合
        public int OnCurrentFileTransferComplete()
        {
            // The current file's bytes must be added to proceedSize before the reset, or
            // ProceedSize would drop back.
            this.proceedSize += this.proceedCurrentFileSize;
            this.proceedCurrentFileSize = 0;
            proceedFiles++;
            // Returns the number of files still to go; for example, 5 total after 2 completions
            // gives 3.
            return totalFiles - proceedFiles;
        }
    }
}
