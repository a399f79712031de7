using System;
using System.Net;
using System.Net.Sockets;
using BetfairAPI.ApiNg_Proxy;
using BetfairAPI.Betfair.Sports.Global;
using BetfairAPI.DataTypes;
using Xunit;

namespace FenleVio.Tests
{
    /// <summary>
    /// The exchange stand-in, started for the tests, with the program's https calls pointed at it
    /// as its setting does it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public readonly ExchangeServer.StandIn Server;

        public StandInFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new ExchangeServer.StandIn(port, null, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "exchange.json"));
            Server.Start();
            ServerAddress.Use("http://127.0.0.1:" + port + "/");
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class StandInTests : IClassFixture<StandInFixture>
    {
        [Fact]
        public void LoginTaskLogsInAndRefusesAWrongPassword()
        {
            LoginResp good = new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "tester-pass" });
            Assert.Equal(LoginErrorEnum.OK, good.errorCode);
            Assert.False(string.IsNullOrEmpty(WebClientDelegate.SSOID));
            Assert.Equal(WebClientDelegate.SSOID, good.header.sessionToken);

            LoginResp bad = new LoginTask("app-key").execute(new LoginReq { username = "tester", password = "wrong" });
            Assert.Equal(LoginErrorEnum.API_ERROR, bad.errorCode);
            Assert.Equal("FAIL", bad.ngErrorCode);
        }
    }
}
