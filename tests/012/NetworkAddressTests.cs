/*
 * Checks the network and broadcast addresses got by masking an IPv4 address, and whether a gateway
 * lies in the host's network.
 */
using System.Net;
using Ixmelor.Linux;
using Xunit;

namespace Tests.Linux
{
    public class NetworkAddressTests
    {
        static IPAddress Ip(byte a, byte b, byte c, byte d) { return new IPAddress(new byte[] { a, b, c, d }); }

        [Fact]
        public void NetworkAndBroadcastFollowTheMask()
        {
            var classC = Network.CalculateBroadCastAndNetworkAdress(Ip(172, 20, 5, 77), Ip(255, 255, 255, 0));
            Assert.Equal(Ip(172, 20, 5, 0), classC[0]);
            Assert.Equal(Ip(172, 20, 5, 255), classC[1]);

            var wide = Network.CalculateBroadCastAndNetworkAdress(Ip(172, 20, 5, 77), Ip(255, 255, 240, 0));
            Assert.Equal(Ip(172, 20, 0, 0), wide[0]);
            Assert.Equal(Ip(172, 20, 15, 255), wide[1]);
        }

        [Fact]
        public void GatewayMustShareTheNetwork()
        {
            Assert.True(Network.IsGatewayInRange(Ip(172, 20, 5, 77), Ip(172, 20, 9, 1), Ip(255, 255, 240, 0)));
            Assert.False(Network.IsGatewayInRange(Ip(172, 20, 5, 77), Ip(172, 20, 9, 1), Ip(255, 255, 255, 0)));
        }
    }
}
