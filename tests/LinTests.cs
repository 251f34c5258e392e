/*
 * Checks two LIN bindings on named simulated buses; the aliases Lin and LinCS keep their classes
 * of the same name apart. In each test a slave stores a response for a frame identifier and a
 * master sends the header for that identifier; the calls return 1 on success and 0 on failure. The
 * first test also has a sniffer read the response, and the second shows that a closed handle is
 * refused.
 */
using Xunit;
using Lin = Briberix.CaldaRex.SimLin;
using LinCS = SimLinCS.SimLin;

namespace Tests
{
    public class LinTests
    {
        [Fact]
        public void SlaveResponseIsSeenByMasterAndSniffer()
        {
            // All three nodes open the same bus name, which is what lets them see each other's
            // frames.
            uint master = Lin.SIM_LINOpen("lin-net"), slave = Lin.SIM_LINOpen("lin-net"), sniffer = Lin.SIM_LINOpen("lin-net");
            Assert.Equal(1, Lin.SIM_LINInitNode(master, Briberix.CaldaRex.SIM_LINRole.SIM_LIN_ROLE_MASTER));
            Assert.Equal(1, Lin.SIM_LINInitNode(slave, Briberix.CaldaRex.SIM_LINRole.SIM_LIN_ROLE_SLAVE));
            Assert.Equal(1, Lin.SIM_LINInitNode(sniffer, Briberix.CaldaRex.SIM_LINRole.SIM_LIN_ROLE_SNIFFER));
            var response = new Briberix.CaldaRex.SIM_LINData { data0 = 0x11, data7 = 0x88 };
            Assert.Equal(1, Lin.SIM_LINSetData(slave, 0x21, ref response));
            // The master's header for 0x21 makes the slave's stored response readable by both
            // master and sniffer.
            Assert.Equal(1, Lin.SIM_LINSendHeader(master, 0x21));

            var seen = new Briberix.CaldaRex.SIM_LINData();
            Assert.Equal(1, Lin.SIM_LINGetData(master, 0x21, ref seen));
            Assert.Equal(response, seen);
            seen = new Briberix.CaldaRex.SIM_LINData();
            Assert.Equal(1, Lin.SIM_LINGetData(sniffer, 0x21, ref seen));
            Assert.Equal(response, seen);
            // The non-short-circuit & makes all three closes run even if one returns 0.
            Assert.Equal(1, Lin.SIM_LINClose(master) & Lin.SIM_LINClose(slave) & Lin.SIM_LINClose(sniffer));
        }

        [Fact]
        public void OtherVersionCarriesThePayloadAndAClosedHandleIsRefused()
        {
            uint master = LinCS.SIM_LINOpen("lin-cs"), slave = LinCS.SIM_LINOpen("lin-cs");
            // Here only the master is given a role; the slave is never initialised, yet its data
            // still comes through.
            LinCS.SIM_LINInitNode(master, 1);
            var response = new SimLinCS.SIM_LINData { data3 = 0x42 };
            LinCS.SIM_LINSetData(slave, 5, ref response);
            Assert.Equal(1, LinCS.SIM_LINSendHeader(master, 5));
            var seen = new SimLinCS.SIM_LINData();
            Assert.Equal(1, LinCS.SIM_LINGetData(master, 5, ref seen));
            Assert.Equal(0x42, seen.data3);

            Assert.Equal(1, LinCS.SIM_LINClose(slave));
            Assert.Equal(0, LinCS.SIM_LINSetData(slave, 5, ref response));
            // The last error is compared with the other binding's invalid-handle code, cast to
            // int.
            Assert.Equal((int)Briberix.CaldaRex.SIM_LINErrorCode.SIM_LIN_ERROR_INVALID_HANDLE, LinCS.SIM_LINGetLastError());
            LinCS.SIM_LINClose(master);
        }
    }
}
