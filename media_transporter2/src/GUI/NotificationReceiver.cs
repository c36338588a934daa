using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.GUI
{
    /// <summary>
    /// 受信した通知
    /// </summary>
    public class NotificationReceivedEventArgs : EventArgs
    {
        public Notification Notification { get; private set; }

        public NotificationReceivedEventArgs(Notification notification)
        {
            Notification = notification;
        }
    }

    /// <summary>
    /// 連携アプリからの通知を受信する。
    /// Each notification is one UDP datagram to the loopback address on the port of the setting
    /// NotificationPort, holding the bytes that Notification.Create parses. Only programs on this
    /// PC can send it. NotificationReceived is raised on the receiving thread, not the UI thread.
    /// </summary>
    public class NotificationReceiver
    {
        private volatile UdpClient _client;

        public event EventHandler<NotificationReceivedEventArgs> NotificationReceived;

        public void Start()
        {
            if (_client != null)
            {
                return;
            }

            var socket = new UdpClient(AddressFamily.InterNetwork);
            try
            {
                // The port is not shared, so no other program takes the notifications meant for
                // this one.
                socket.ExclusiveAddressUse = true;
                socket.Client.Bind(new IPEndPoint(IPAddress.Loopback, Settings.Default.NotificationPort));
            }
            catch (SocketException ex)
            {
                // The port is taken: the screen works on without device list notifications.
                socket.Close();
                SystemLog.WriteLog("Notification receiver could not listen.", ex);
                return;
            }
            _client = socket;

            var client = _client;
            var thread = new Thread(() => Receive(client));
            thread.IsBackground = true;
            thread.Name = "NotificationReceiver";
            thread.Start();
        }

        public void Stop()
        {
            if (_client == null)
            {
                return;
            }

            // Closing the socket ends the blocking receive, and the thread with it.
            var client = _client;
            _client = null;
            client.Close();
        }

        private void Receive(UdpClient client)
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            while (_client == client)
            {
                byte[] data;
                try
                {
                    data = client.Receive(ref remote);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                Notification notification = null;
                try
                {
                    notification = Notification.Create(data);
                }
                catch (InvalidCastException)
                {
                    // 不明な形式の通知は無視する
                }

                if (notification != null && NotificationReceived != null)
                {
                    NotificationReceived(this, new NotificationReceivedEventArgs(notification));
                }
            }
        }
    }
}
