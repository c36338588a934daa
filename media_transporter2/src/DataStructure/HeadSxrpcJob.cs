/*
 * A separate job type that RescheduleJob picks out by exact runtime type.
 */
using MvdsRpc;
using MvdsRpc.Scheduler;

namespace media_transporter2.DataStructure
{
    class HeadSxrpcJob : SxRpcJob
    {
        public HeadSxrpcJob(int priority, SxRpcRequest request)
            : base(priority, request)
        {
        }
    }
}
