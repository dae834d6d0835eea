/*
 * Finds the IPv4 broadcast address of the device's local network. GetLocalSubnets walks interfaces
 * whose names contain "wlan" or "eth" and yields each IPv4 address with its mask. IpAddressSubnet
 * then derives the subnet's base, size and broadcast address from that pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace FenbeVio
{
    public class GetSubNetClass
    {
        public IPAddress LBroadcast;
        public GetSubNetClass()
        {
            // Each subnet overwrites the field, so the last one found wins; if none is found,
            // LBroadcast stays null.
            foreach (var ipWithSubnet in GetLocalSubnets())
                LBroadcast = ipWithSubnet.SubnetBroadcastAddress;
        }

        private static IEnumerable<IpAddressSubnet> GetLocalSubnets()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            {
                foreach (NetworkInterface adapter in nics)
                {
                    if (adapter.Name.Contains("wlan") || adapter.Name.Contains("eth"))
                    {
                        foreach (var unicastIpaddressInformation in adapter.GetIPProperties().UnicastAddresses)
                        {
                            if (unicastIpaddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                yield return new IpAddressSubnet(unicastIpaddressInformation.Address, unicastIpaddressInformation.IPv4Mask);
                            }
                        }
                    }
                }
            }
        }
    }

    public class IpAddressSubnet
    {
        public IpAddressSubnet(IPAddress pAddress, IPAddress pSubnetMask)
        {
            byte[] address = pAddress.GetAddressBytes();
            byte[] subnetMask = pSubnetMask.GetAddressBytes();
            byte[] subnetSizeBytes = subnetMask.Select(b => (byte)(b ^ 255)).ToArray();
            byte[] subnetBaseAddressBytes = address.Zip(subnetMask, (a, m) => (byte)(a & m)).ToArray();
            SubnetBaseAddressUint = BitConverter.ToUInt32(subnetBaseAddressBytes.Reverse().ToArray(), 0);
            SubnetBroadcastAddress = new IPAddress(address.Zip(subnetSizeBytes,
                (a, m) => (byte)(a | m)).ToArray());
            SubnetSize = BitConverter.ToUInt32(subnetSizeBytes.Reverse().ToArray(), 0);
        }
        private uint SubnetBaseAddressUint { get; }
        public IPAddress SubnetBroadcastAddress { get; }
        private uint SubnetSize { get; }
        public IEnumerable<IPAddress> GetAllAddresses()
        {
            // Starting at 1 and stopping before SubnetSize skips the base and broadcast addresses;
            // for a /24, SubnetSize is 255 and i runs from 1 to 254.
            for (uint i = 1; i < SubnetSize; ++i)
            {
                var addressCandidateUint = SubnetBaseAddressUint + i;
                yield return new IPAddress(BitConverter.GetBytes(addressCandidateUint).Reverse().ToArray());
            }
        }
    }
}
