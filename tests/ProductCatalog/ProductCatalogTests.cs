/*
 * Opens the catalog InfoPath form through the host after logging in on the fixture's port, and
 * reads the rows that loading it filled. The constructor logs in and clears the agent's cache, so
 * each form load has to go to the server. Dispose logs off only while online. A second test points
 * the agent at a port with nothing listening and checks that the form stays empty and an alert is
 * written to the console.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ellavio.SOA.ServiceAgent;
using Ellavio.SOA.ServiceAgent.Tests;
using Ellavio.Tests;
using Microsoft.Office.Interop.InfoPath.SemiTrust;
using Xunit;

namespace ProductCatalog.Tests
{
    /// <summary>
    /// The InfoPath form opened by the example host after a login through the client proxy.
    /// </summary>
    [Collection("ServiceAgent")]
    public class ProductCatalogTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        public ProductCatalogTests(BluePrintServerFixture server)
        {
            InfoPathHost.Login("praman", "priya-03", new Uri(server.BaseUrl).Port);
            EllavioRemoteObject.Instance.ClearCache("test");
        }

        public void Dispose()
        {
            if (EllavioRemoteObject.Instance.IsOnline)
                EllavioRemoteObject.Instance.Logoff("test");
        }

        /// <summary>
        /// Reads a field relative to the given node, with the my: prefix.
        /// </summary>
        static string Text(IXMLDOMNode row, string field) { return row.selectSingleNode("my:" + field).text; }

        [Fact]
        public void OnLoadFillsOneRowPerProductWithAllItsCategories()
        {
            IXMLDOMNode[] rows = InfoPathHost.OpenForm().DOM.selectNodes("/my:CatalogForm/my:Products/my:Product").Cast<IXMLDOMNode>().ToArray();

            // P-301 is listed under Laptops and Accessories: one row, under the first, with both.
            Assert.Equal(new[] { "P-101", "P-102", "P-201", "P-202", "P-301", "P-302", "P-303", "P-401", "P-402" }, rows.Select(r => Text(r, "ProductID")));
            // Index 4 is the fifth id in the list above, P-301.
            IXMLDOMNode bag = rows[4];
            Assert.Equal("Laptop Sleeve Bag", Text(bag, "ProductName"));
            Assert.Equal("49.00", Text(bag, "Price"));
            Assert.Equal("40", Text(bag, "InStock"));
            Assert.Equal("2025-07-01", Text(bag, "ShippingDate"));
            // The categories are sorted by name, Accessories before Laptops, each followed by its
            // id.
            Assert.Equal(new[] { "Accessories 3", "Laptops 2" }, bag.selectNodes("my:Categories/my:Category").Cast<IXMLDOMNode>().Select(c => Text(c, "CategoryName") + " " + Text(c, "CategoryID")));
        }

        [Fact]
        public void WithTheServerDownTheFormAlertsTheServiceAgentException()
        {
            // Binding port 0 lets the system pick a free port; once the listener stops, nothing
            // listens there and connections are refused.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int closed = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            AgentFixture.PointAt(closed);
            StringWriter alerts = new StringWriter();
            TextWriter console = Console.Out;
            // The form's alert is caught by redirecting Console.Out, which finally restores even
            // when an assertion fails.
            Console.SetOut(alerts);
            try
            {
                IXMLDOMNode form = InfoPathHost.OpenForm().DOM;
                // The first product id is empty, so a failed load leaves the form's blank row in
                // place.
                Assert.Equal("", form.selectSingleNode("/my:CatalogForm/my:Products/my:Product/my:ProductID").text);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("An error occured. Please contact help desk.", alerts.ToString());
        }
    }
}
