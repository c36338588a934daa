/*
 * Asks for one password for the nodes that still need authorization and runs
 * AuthorizationProgressForm with it. After each attempt, nodes that no longer need authorization
 * are dropped and the list is shown again. The dialog closes with OK once none remain. When no
 * listed node is confirmed, password entry is disabled and only cancel or skip remain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MvdsRpc;
using MvdsRpc.SxRpc;
using MvdsRpc.Scheduler;
using media_transporter2.DataStructure;

namespace media_transporter2.GUI
{
    public partial class LoginForm : Form
    {
        StbNodeInfo[] targetNodes;
        SxsScheduler theScheduler;
        ImageList imageList;
        List<StbNodeInfo> authRequiredNodes;

        public LoginForm( SxsScheduler scheduler, StbNodeInfo[] targetNodes )
        {
            // アイコン画像を準備。imagelist設定時にはアイコンサイズの調整を設定する必要あり
            imageList = new ImageList();
            Size imageSize = imageList.ImageSize;
            // The default image size is scaled by the DPI factor. For example, 16×16 at scale 1.5
            // becomes 24×24. The size has to be set before images are added.
            imageSize.Height = (int)( Utilities.DpiHelper.DpiScale * imageSize.Height );
            imageSize.Width = (int)( Utilities.DpiHelper.DpiScale * imageSize.Width );
            imageList.ImageSize = imageSize;
            // Index 0 (lock) is used for confirmed nodes and index 1 (warning) for others in
            // RefreshNodeListView.
            imageList.Images.Add( Properties.Resources.NodeState_Lock );
            imageList.Images.Add( Properties.Resources.NodeState_Warning );

            this.theScheduler = scheduler;
            this.targetNodes = targetNodes;
            // The list starts with every target node and is pruned after each authorization
            // attempt.
            authRequiredNodes = new List<StbNodeInfo>( targetNodes );

            InitializeComponent();
            this.nodeListView.SmallImageList = imageList;

        }

        private void okButton_Click( object sender, EventArgs e )
        {
            AuthorizationProgressForm progressForm = new AuthorizationProgressForm( theScheduler, authRequiredNodes.ToArray() );

            progressForm.SetNewPassword( passwordBox.Text );
            progressForm.EnableWritebackPassword( savePasswordCheck.Checked );
            // Cancelling the progress dialog cancels the whole login.
            if( progressForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel )
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                Close();
                return;
            }

            if( !AuthorizationProgressForm.IsAuthorizationRequired( authRequiredNodes.ToArray() ) )
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
                return;
            }

            // The loop iterates over a copy because removing from the list while enumerating it
            // directly would throw.
            foreach( var node in authRequiredNodes.ToArray() )
            {
                if( ! AuthorizationProgressForm.IsAuthorizationRequired( node ) )
                {
                    authRequiredNodes.Remove( node );
                }
            }

            RefreshNodeListView();
            passwordBox.Focus();
            SetOnlyCancelMode();
        }

        void RefreshNodeListView()
        {
            this.nodeListView.Items.Clear();

            foreach( var node in authRequiredNodes )
            {
                if( node.Connection != StbConnection.WrongDevice )
                {
                    // The item text stays empty, so the first column shows only the icon. The
                    // sub-items follow the column order: alias, MAC address, host name.
                    var item = new ListViewItem();
                    if( node.Connection == StbConnection.Confirmed )
                    {
                        item.ImageIndex = 0;
                    }
                    else
                    {
                        item.ImageIndex = 1;
                    }
                    item.SubItems.Add( node.Alias );
                    item.SubItems.Add( node.MacAddr.ToString() );
                    item.SubItems.Add( node.HostName );
                    this.nodeListView.Items.Add( item );
                }

            }
            this.nodeListView.AutoResizeColumns( ColumnHeaderAutoResizeStyle.ColumnContent );
        }


        void SetOnlyCancelMode()
        {
            foreach( var node in authRequiredNodes )
            {
                // Finding any confirmed node keeps password entry available.
                if( node.Connection != StbConnection.WrongDevice && node.Connection == StbConnection.Confirmed )
                {
                    return;
                }
            }
            // 全端末が未接続の場合はOnlyキャンセルモードにする
            this.label2.Enabled = false;
            this.passwordBox.Enabled = false;
            this.okButton.Enabled = false;
            this.savePasswordCheck.Enabled = false;
            this.Text = Properties.Resources.Login_ConnectError_Title;
            this.label1.Text = Properties.Resources.Login_ConnectError_Label;
            this.skipBtn.Text = Properties.Resources.Login_ConnectError_SkipButton;
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            RefreshNodeListView();
            passwordBox.Focus();
            SetOnlyCancelMode();
        }

        private void skipBtn_Click( object sender, EventArgs e )
        {
            // Skip closes with OK even if some nodes are still unauthorized.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
    }
}
