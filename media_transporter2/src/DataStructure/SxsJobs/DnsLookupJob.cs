/*
 * Scheduler job that resolves the target node's host name and stores the first IPv4 address on the
 * node. It starts an asynchronous DNS lookup and polls its wait handle in short steps, so it can
 * react to a cancel or give up after the time limit. A timeout, an invalid name and a socket error
 * are each mapped to their own completion result.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using media_transporter2.DataStructure;
using MvdsRpc;
using MvdsRpc.Scheduler;

namespace media_transporter2.DataStructure.SxsJobs
{
    class DnsLookupJob : SxTpJobBase
    {
        /// <summary>
        /// Overall limit; with 100 ms checks, the loop waits at most about 100 rounds before timing
        /// out.
        /// </summary>
        private static int TIMEOUT_MS = 10 * 1000; // 10s
        private static int TIMEOUT_CHECK_MS = 100;

        public DnsLookupJob(int priority, Project project, StbNodeInfo targetNode)
            : base(priority, project, targetNode)
        {
        }

        public override string ToString()
        {
            return string.Format("SxsJob #{0} DnsLookupJob", Id);
        }

        public override void JobMain(object state)
        {
            base.JobMain(state);

            try
            {
                // The callback does nothing; completion is observed through the wait handle
                // instead.
                var result = Dns.BeginGetHostAddresses(node.HostName, nullCallbak, this);
                int timeout = TIMEOUT_MS;
                while(result.AsyncWaitHandle.WaitOne(TIMEOUT_CHECK_MS) == false)
                {
                    if (IsCancelPending)
                    {
                        this.OnJobCompleteEventHandler(
                            new SxsJobEventArgs(SxRpcResultCode.TP_INTERRUPT, this)
                            );
                        return;
                    }
                    timeout -= TIMEOUT_CHECK_MS;
                    // Thrown here so the TimeoutException catch below reports TIME_OUT.
                    if (timeout <= 0)
                    {
                        throw new TimeoutException();
                    }
                }
                var hostAddresses = Dns.EndGetHostAddresses(result);
                // Only an IPv4 address is kept. If none is returned, the node's address is left as
                // it was and the job still reports SUCCESS.
                var ip = hostAddresses.FirstOrDefault(address => address.AddressFamily == AddressFamily.InterNetwork);
                if (ip != null)
                {
                    node.IpAddress = new IPAddressV4(ip);
                }
            }
            catch (TimeoutException)
            {
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.TIME_OUT, this)
                    );
                return;
            }
            catch (ArgumentException)
            {
                // An ArgumentException, such as one caused by an empty or invalid host name, is
                // reported the same way as a SocketException.
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.DNS_RESOLVING_FAILED_WAN_DISCONNECTED, this)
                    );
                return;
            }
            catch (SocketException)
            {
                this.OnJobCompleteEventHandler(
                    new SxsJobEventArgs(SxRpcResultCode.DNS_RESOLVING_FAILED_WAN_DISCONNECTED, this)
                    );
                return;
            }

            this.OnJobCompleteEventHandler(
                new SxsJobEventArgs(SxRpcResultCode.SUCCESS, this)
                );
            return;

        }

        private void nullCallbak(IAsyncResult ar)
        {

        }
    }
}
