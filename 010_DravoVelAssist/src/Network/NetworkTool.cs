/*
 * Reports whether any network adapter looks usable for outside traffic: it must be up, must not be
 * loopback or tunnel, and must have at least one gateway address.
 */
using System.Net.NetworkInformation;

namespace DravoVel.Assist.Network
{
    public class NetworkTool
    {
        /// <summary>
        /// 当前是否连接到互联网—网络已连接(检测物理网卡连接）
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectedToInternet()
        {
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // The first matching adapter returns true; only local adapter state is checked and
                // no traffic is sent.
                if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                    networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    networkInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                    networkInterface.GetIPProperties().GatewayAddresses.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
