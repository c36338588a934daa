/*
 * Authorizes a set of set-top nodes and shows the progress as a modal dialog. The static helpers
 * decide which nodes still need authorization. OnLoad queues one chained job list per node on the
 * scheduler: an optional node-information fetch, then a basic-authorization request. The
 * scheduler's start and completion callbacks update node state and advance the progress bar
 * through ForwardProgress, which closes the dialog with OK once the bar is full. The formClosed
 * flag makes any callback that arrives before loading or after closing return without touching the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MvdsRpc;
using MvdsRpc.SxRpc;
using MvdsRpc.Scheduler;
using media_transporter2.DataStructure;

namespace media_transporter2.GUI
{
    /// <summary>
    /// Shows the progress of authorizing the target nodes.
    /// </summary>
    public partial class AuthorizationProgressForm : Form
    {
            /// <summary>
            /// 端末が認証を必要とするかを返す。
            /// </summary>
            /// 
            /// <remarks>
            /// WrongDeviceの端末は認証不要。
            /// </remarks>
            /// 
            /// <param name="targetNode"></param>
            /// <returns></returns>
            public static bool IsAuthorizationRequired( StbNodeInfo targetNode )
            {
                // A node flagged as the wrong device is never authorized, whatever its auth
                // status.
                if( targetNode.Connection == StbConnection.WrongDevice )
                {
                    return false;
                }

                // Unchanged and Authenticated both count as done. Any other status, including
                // Unknown, means the node still needs authorization.
                if( targetNode.SxrpcNode.AuthStatus == AuthStatus.Unchanged ||
                    targetNode.SxrpcNode.AuthStatus == AuthStatus.Authenticated )
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// 認証していない端末が含まれているかを返す。
            /// </summary>
            /// <param name="targetNodes"></param>
            /// <returns></returns>
            public static bool IsAuthorizationRequired( StbNodeInfo[] targetNodes )
            {
                // Returns false for an empty array.
                return targetNodes.Where( node => IsAuthorizationRequired( node ) ).Any();
            }

            /// <summary>
            /// 認証が必要な端末一覧を返す。
            /// </summary>
            /// <param name="targetNodes"></param>
            public static StbNodeInfo[] FilterAuthorizationRequiredNodes( StbNodeInfo[] targetNodes )
            {
                // The result keeps the input order and may be empty.
                return targetNodes.Where( node => IsAuthorizationRequired( node ) ).ToArray();
            }

        StbNodeInfo[] targetNodes;
        SxsScheduler theScheduler;
        /// <summary>
        /// When true, a successful authorization copies the request node's password back into the
        /// matching StbNodeInfo.
        /// </summary>
        bool writebackAuthDataTable = false;
        bool newPassword = false;
        string newPasswordString = "";

        /// <summary>
        /// Starts true so callbacks that arrive before OnLoad are ignored. OnLoad clears it, and
        /// OnClosed or the cancel button set it again.
        /// </summary>
        private bool formClosed = true;

        public AuthorizationProgressForm( SxsScheduler scheduler, StbNodeInfo[] targetNodes )
        {
            theScheduler = scheduler;
            this.targetNodes = targetNodes;
            InitializeComponent();
        }

        public void SetNewPassword( string pwd )
        {
            newPasswordString = pwd;
            newPassword = true;
        }

        public void EnableWritebackPassword( bool writeback )
        {
            writebackAuthDataTable = writeback;
        }


        protected override void OnLoad( EventArgs e )
        {
            formClosed = false;

            progressBar1.Value = 0;
            progressBar1.Step = 1;
            progressBar1.Minimum = 0;
            // Each node accounts for exactly 4 steps. A node that needs a fetch gets 1 at fetch
            // start, 1 on fetch OK, 1 at auth start and 1 at auth completion. For example, 3 nodes
            // give a maximum of 12.
            progressBar1.Maximum = targetNodes.Length * 4;


            foreach( var targetNode in targetNodes )
            {
                List<SxsJob> jobs = new List<SxsJob>();

                if( newPassword )
                {
                    // Resetting AuthStatus to Unknown makes IsAuthorizationRequired return true
                    // for this node until the authorization job changes it.
                    targetNode.SxrpcNode.AuthPassword = newPasswordString;
                    targetNode.SxrpcNode.AuthStatus = AuthStatus.Unknown;
                }
                // 端末情報がconfirmできていない場合は端末情報を取得する
                if( targetNode.Connection != StbConnection.Confirmed )
                {
                    var getList = new GetNodeList( targetNode.SxrpcNode );
                    getList.UpdateNodeInformationEvent += new System.EventHandler<MvdsRpc.SxRpc.UpdateNodeInformationEventArgs>( OnUpdateNodeInformationEvent );
                    var job = new SxRpcJob( 10, getList );
                    job.RetryLimit = 0;	// 接続できない端末は何度やっても繋がらない
                    job.IsSystemJob = true;
                    job.OnJobStartedEvent += StartJobCallback;
                    job.OnJobCompleteEvent += OnGetNodeListJobCompleteEvent;
                    jobs.Add( job );
                }
                else
                {
                    // An already confirmed node skips the fetch job, so its two fetch steps are
                    // credited at once to keep its quota at 4.
                    progressBar1.Increment( 2 );
                }
                // とりあえず同じパスワードで認証処理を行い、駄目だったらパスワードを入力させる
                var req = new BasicAuthorization( targetNode.SxrpcNode );
                // This job is queued after the optional fetch job in the same chain for this node.
                var job2 = new SxRpcJob( 10, req );
                job2.RetryLimit = 0;	// 認証に失敗したら、パスワードを再入力する
                job2.IsSystemJob = true;
                job2.OnJobStartedEvent += StartJobCallback;
                job2.OnJobCompleteEvent += BasicAuthorizationCallback;
                jobs.Add( job2 );
                /// ノードごとに
                /// 様々な初期値と、担当ノードをセットし、ジョブを作る
                theScheduler.AddChainedNewJobs( jobs.ToArray() );
            }
            // The jobs are queued before the base Load event is raised.
            base.OnLoad( e );
        }

        private void OnUpdateNodeInformationEvent( object sender, MvdsRpc.SxRpc.UpdateNodeInformationEventArgs e )
        {
            NodeInfo[] nodeinfos = e.NodeInfoArr;

            foreach( NodeInfo remoteNode in nodeinfos )
            {
                // Nodes are matched by MAC address. Remote entries that match none of the target
                // nodes are ignored.
                var node = targetNodes.FirstOrDefault( n => n.MacAddr.Equals( remoteNode.MacAddr ) );
                if( node != null )
                {
                    // MV-500R、MV-500T以外の端末は未サポートとする
                    if( remoteNode.Model != "MV-500R" && remoteNode.Model != "MV-500T" )
                    {
                        // Models other than the two listed are marked unsupported, but their
                        // information is still merged below.
                        node.Status = StbNodeStatus.ErrUnsupportDevice;
                    }

                    // 情報を補完する
                    node.SxrpcNode.UpdateFrom( remoteNode, e.RecordFlags & ~NodeInfoRecordFlags.AuthStatus );
                    // Masking out the AuthStatus flag keeps the node's current authorization
                    // status while the other recorded fields are copied.
                    node.Model = remoteNode.Model;

                    // エイリアスが空だったら、ホスト名をセット
                    if( node.Alias == null || node.Alias == "" )
                    {
                        node.Alias = remoteNode.HostName;
                    }
                }
            }
        }

        void StartJobCallback( object sender, MvdsRpc.Scheduler.SxsStartEventArgs e )
        {
            // ジョブ開始コールバックの到着タイミングによってはformが閉じられた後でコールバックが飛んでくる事がある。
            // 閉じられた後にフォームを操作する事はできないので、レスポンスがあったことを知らせておく。
            if( formClosed || !IsHandleCreated ) return;

            // The start callback of both the fetch job and the auth job adds one step each.
            ForwardProgress( 1 );
        }

        protected override void OnClosed( EventArgs e )
        {
            formClosed = true;
            base.OnClosed( e );
        }

        void BasicAuthorizationCallback( object sender, SxsJobEventArgs e )
        {
            // ジョブ完了コールバックの到着タイミングによってはformが閉じられた後でコールバックが飛んでくる事がある。
            // 閉じられた後にフォームを操作する事はできないので、レスポンスがあったことを知らせておく。
            if( formClosed || !IsHandleCreated ) return;	// ダイアログが閉じられている場合

            // 認証状態を監視する
            SxRpcJob job = e.Job as SxRpcJob;
            if( job == null ) return;
            SxRpcRequest req = job.Request;

            // The auth completion adds one step whatever the result, which finishes the node's
            // quota of 4.
            ForwardProgress( 1 );

            if( e.ResultCode == SxRpcResultCode.OK )
            {
                if( writebackAuthDataTable )
                {
                    var node = targetNodes.FirstOrDefault( node_ => node_.MacAddr.Equals( req.Node.MacAddr ) );
                    if( node != null )
                    {
                        // The password is read from the request's node, which OnLoad set to the
                        // new password when one was supplied.
                        string enc_pass = req.Node.AuthPassword;
                        node.AuthPassword = enc_pass;
                    }
                }
                return;
            }
            else if( e.ResultCode == SxRpcResultCode.StbUnauthorized )
            {
                // パスワードが違った場合の処理（パスワードの入力欄を再表示させる）
            }
            else
            {
                var node = targetNodes.FirstOrDefault( node_ => node_.MacAddr.Equals( req.Node.MacAddr ) );
                if( node != null )
                {
                    // Results other than OK and unauthorized mark the node unreachable, leaving
                    // its auth status unchanged.
                    node.Connection = StbConnection.Unreachable;
                }
            }
        }

        void OnGetNodeListJobCompleteEvent( object sender, SxsJobEventArgs e )
        {
            // ジョブ完了コールバックの到着タイミングによってはformが閉じられた後でコールバックが飛んでくる事がある。
            // 閉じられた後にフォームを操作する事はできないので、レスポンスがあったことを知らせておく。
            if( formClosed || !IsHandleCreated ) return;	// ダイアログが閉じられている場合

            SxRpcJob job = e.Job as SxRpcJob;
            if( job == null ) return;
            SxRpcRequest req = job.Request;
            var node = targetNodes.FirstOrDefault( n => n.MacAddr.Equals( req.Node.MacAddr ) );

            if( e.ResultCode == SxRpcResultCode.OK )
            {
                node.Connection = StbConnection.Confirmed;
                ForwardProgress( 1 );
            }
            else if( e.ResultCode == SxRpcResultCode.StbDeviceNotSupported )
            {
                node.Connection = StbConnection.WrongDevice;
                // This 3 plus the 1 from the start callback fills the node's 4 steps without the
                // auth job's two.
                ForwardProgress( 3 ); // OK判定ならあと残り2プログレスする処理があるからここまで
            }
            else
            {
                node.Connection = StbConnection.Unreachable;
                ForwardProgress( 3 ); // OK判定ならあと残り2プログレスする処理があるからここまで
            }
        }


        /// <summary>
        /// Invoke runs the update on the form's UI thread, so scheduler callbacks can safely move
        /// the bar. Reaching Maximum is the only path that closes the dialog with OK.
        /// </summary>
        private void ForwardProgress( int count )
        {

            try
            {
                // Dialogが閉じられた後にInvokeしようとするとError。
                this.Invoke( new MethodInvoker(
                    delegate
                    {
                        progressBar1.Increment( count );
                        if( progressBar1.Value == progressBar1.Maximum )
                        {
                            this.DialogResult = DialogResult.OK;
                            // Exceptions from Invoke, for example when the handle is destroyed
                            // after closing, are swallowed.
                            this.Close();
                        }
                    }
                ) );
            } catch( Exception ) { }
        }

        private void cancelBtn_Click( object sender, EventArgs e )
        {
            // The button's DialogResult of Cancel closes the dialog, and this flag makes late job
            // callbacks return early.
            formClosed = true;
        }
    }
}
