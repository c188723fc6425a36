/*
 * These tests read categories and products from the local server's seed catalog through the agent
 * singleton. They check the success or error messages the agent raises for each request, and how
 * cached answers behave once the server cannot be reached. Each test logs in as praman, clears the
 * agent's cache and records every message raised while it runs. Dispose unhooks the handler and
 * logs off if the agent is still online.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ellavio.Common;
using Ellavio.Tests;
using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    /// <summary>
    /// Categories and products through the remote object against the local server's catalog.
    /// </summary>
    [Collection("ServiceAgent")]
    public class CatalogTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        readonly EllavioRemoteObject agent = EllavioRemoteObject.Instance;
        /// <summary>
        /// Every message the agent raises during one test, in order; tests pick them out by
        /// category.
        /// </summary>
        readonly ArrayList messages = new ArrayList();
        readonly BluePrintServerFixture server;

        public CatalogTests(BluePrintServerFixture server)
        {
            this.server = server;
            agent.ConfigSettings = AgentFixture.PointAt(new Uri(server.BaseUrl).Port);
            agent.OnMessage += OnMessage;
            agent.Login("test", "praman", "priya-03");
            // Cleared for each test, so the first calls go to the server and no answer cached by
            // another test counts.
            agent.ClearCache("test");
        }

        public void Dispose()
        {
            agent.OnMessage -= OnMessage;
            if (agent.IsOnline)
                agent.Logoff("test");
        }

        void OnMessage(object sender, MessageEventArgs e) { messages.Add(e); }

        [Fact]
        public void GetCategoriesGivesEachCategoryWithItsDescriptionAndParent()
        {
            CategoryInfo info = agent.GetCategories("test");

            Assert.Equal(new[] { "Computers", "Laptops", "Accessories", "Software" }, info.Category.Cast<CategoryInfo.CategoryRow>().Select(c => c.Name));
            CategoryInfo.CategoryRow laptops = info.Category.FindByCategoryId("2");
            Assert.Equal("1", laptops.ParentId);
            Assert.StartsWith("Light laptops", laptops.LongDescription);
            // Laptops (2) has parent "1", while Computers (1) has an empty ParentId, so a top
            // category is marked by an empty string.
            Assert.Equal("", info.Category.FindByCategoryId("1").ParentId);
            // Single: the category request raised exactly one message of its category, and it was
            // a success.
            Assert.Equal(MessageType.Success, messages.Cast<MessageEventArgs>().Single(m => m.Category == RequestCategory.Category).Type);
        }

        [Fact]
        public void GetProductsGivesTheCategorysProductsWithTheirDetails()
        {
            ProductInfo info = agent.GetProducts("test", "2");

            // P-301 comes under category 2 as well, because it lists both Accessories and Laptops
            // among its categories.
            Assert.Equal(new[] { "P-201", "P-202", "P-301" }, info.Product.Cast<ProductInfo.ProductRow>().Select(p => p.Id));
            ProductInfo.ProductRow bag = info.Product.Cast<ProductInfo.ProductRow>().Single(p => p.Id == "P-301");
            Assert.Equal(49.00m, bag.Price);
            Assert.Equal(40, bag.Inventory);
            Assert.Equal(new DateTime(2025, 7, 1), bag.ShippingDate);
            Assert.StartsWith("A padded", bag.LongDescription);
            Assert.Equal(new[] { "bag", "laptop" }, bag.GetKeywordsRows().Single().GetKeywordRows().Select(k => k.Word));
            Assert.Equal(new[] { "Accessories", "Laptops" }, bag.GetCategoriesRows().Single().GetCategoryRows().Select(c => c.Name));
        }

        [Fact]
        public void AProductWithoutKeywordsComesWithTheRestOfItsCategory()
        {
            ProductInfo info = agent.GetProducts("test", "4");

            Assert.Equal(new[] { "P-401", "P-402" }, info.Product.Cast<ProductInfo.ProductRow>().Select(p => p.Id));
            ProductInfo.ProductRow suite = info.Product.Cast<ProductInfo.ProductRow>().First();
            // A product without keywords still has exactly one keywords row, which holds no
            // keyword rows.
            Assert.Empty(suite.GetKeywordsRows().Single().GetKeywordRows());
            Assert.Equal(new[] { "Software" }, suite.GetCategoriesRows().Single().GetCategoryRows().Select(c => c.Name));
        }

        [Fact]
        public void CachedAnswersOutliveTheServerAndUncachedOnesFail()
        {
            // Both answers are cached here, while the server still answers.
            agent.GetCategories("test");
            agent.GetProducts("test", "3");
            // Takes a free port and releases it, so nothing listens there. Pointing the agent at
            // it makes uncached requests fail while the server itself keeps running.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int closed = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            agent.ConfigSettings = AgentFixture.PointAt(closed);

            Assert.Equal(4, agent.GetCategories("test").Category.Count);
            Assert.Equal(3, agent.GetProducts("test", "3").Product.Count);
            // Category 4 was never asked for, so there is no cached answer and the request fails
            // with an exception.
            ServiceAgentException failed = Assert.Throws<ServiceAgentException>(() => agent.GetProducts("test", "4"));
            MessageEventArgs error = messages.Cast<MessageEventArgs>().Last(m => m.Category == RequestCategory.Product);
            Assert.Equal(MessageType.Error, error.Type);
            Assert.Equal("test", error.CallerId);
            // The error message names the caller and gives the same reason as the innermost
            // exception.
            Assert.Equal(error.FailureReason, failed.GetBaseException().Message);

            server.Stop();
            // Stopping the server lets the offline block's connection checks turn the agent
            // offline; WaitFor allows up to 20 seconds for that.
            BluePrintServerFixture.WaitFor(() => !agent.IsOnline);

            // While offline, a cached answer is still returned, but an uncached request gives null
            // instead of throwing.
            Assert.Equal(3, agent.GetProducts("test", "3").Product.Count);
            Assert.Null(agent.GetProducts("test", "4"));
            // Restarted, with fresh seed data, and waited for, so that later tests find the server
            // up and the agent online.
            server.Start();
            BluePrintServerFixture.WaitFor(() => agent.IsOnline);
        }
    }
}
