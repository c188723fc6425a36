/*
 * Fills an InfoPath catalog form when it loads: it reads the category list from a service agent
 * into the "categories" data source, then requests the products of each category and writes them
 * as repeating Product rows in the main form. Rows are built by cloning a template Product row
 * that OnLoad copies before clearing the rows already in the form. AddProducts depends on the
 * fields OnLoad sets (the template and the Products container), so it can only run after that
 * setup. Service agent failures are traced and shown to the user in an alert.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Office.Interop.InfoPath.SemiTrust;
using Ellavio.ServiceAgent.Client;
using Ellavio.Common;
using System.Diagnostics;

namespace ProductCatalog
{
    /// <summary>
    /// Declares the namespace prefixes, including my, ns1 and ns2, that the form's XPath
    /// expressions use.
    /// </summary>
    [InfoPathNamespace("xmlns:xsf=\"http://schemas.microsoft.com/office/infopath/2003/solutionDefinition\" xmlns:msxsl=\"urn:schemas-microsoft-com:xslt\" xmlns:xd=\"http://schemas.microsoft.com/office/infopath/2003\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xdUtil=\"http://schemas.microsoft.com/office/infopath/2003/xslt/Util\" xmlns:xdXDocument=\"http://schemas.microsoft.com/office/infopath/2003/xslt/xDocument\" xmlns:xdMath=\"http://schemas.microsoft.com/office/infopath/2003/xslt/Math\" xmlns:xdDate=\"http://schemas.microsoft.com/office/infopath/2003/xslt/Date\" xmlns:my=\"http://schemas.microsoft.com/office/infopath/2003/myXSD/2004-12-10T03:51:44\" xmlns:xhtml=\"http://www.w3.org/1999/xhtml\" xmlns:ns1=\"http://Ellavio/CategoryInfo.xsd\" xmlns:ns2=\"http://tempuri.org/ProductInfo.xsd\"")]
    public class ProductCatalog
    {
        private XDocument thisXDocument;
        private Application thisApplication;
        private ServiceAgentProxy proxy;
        private IXMLDOMNode baseProductNode;
        private IXMLDOMNode baseProductCategoryNode;
        private IXMLDOMNode productsNode;

        /// <summary>
        /// InfoPath calls this before any event handler, so the document and application fields are
        /// set before OnLoad uses them.
        /// </summary>
        public void _Startup(Application app, XDocument doc)
        {
            this.thisXDocument = doc;
            this.thisApplication = app;

        }

        public void _Shutdown()
        {
        }

        [InfoPathEventHandler(EventType = InfoPathEventType.OnLoad)]
        public void OnLoad(DocReturnEvent e)
        {
            try
            {
                proxy = new ServiceAgentProxy();
                proxy.Initialize("ProductCatalog", false);
                XmlDocument categories = proxy.GetCategories();

                IXMLDOMDocument3 categoriesDoc = (IXMLDOMDocument3)thisXDocument.DataObjects["categories"].DOM;
                // The ns1 prefix must be registered on this DOM before the category query further
                // down can resolve it.
                categoriesDoc.setProperty("SelectionNamespaces", "xmlns:ns1=\"http://Ellavio/CategoryInfo.xsd\"");
                categoriesDoc.loadXML(categories.OuterXml);


                // The first Product row is copied as a template before the rows are removed, so
                // the form must start with at least one Product row.
                this.baseProductNode = this.thisXDocument.DOM.selectSingleNode("/my:CatalogForm/my:Products/my:Product").cloneNode(true);
                this.productsNode = this.thisXDocument.DOM.selectSingleNode("/my:CatalogForm/my:Products");

                // Clears every preexisting row so the form shows only the products the service
                // returns.
                foreach (IXMLDOMNode node in this.productsNode.selectNodes("./my:Product"))
                    node.parentNode.removeChild(node);

                IXMLDOMNodeList categoryList= categoriesDoc.selectNodes("/ns1:CategoryInfo/ns1:CategoryList/ns1:Category/ns1:CategoryId");
                
                // One service call per category id; a product listed under several categories is
                // returned by each of their calls and added by the first.
                foreach (IXMLDOMNode node in categoryList)
                {
                    AddProducts(proxy.GetProducts(node.text));
                }
            }
            catch (ServiceAgentException ex)
            {
                // Only ServiceAgentException is handled here; the alert shows its message, source
                // and stack trace.
                Trace.WriteLine("Error getting product information - " + ex.Message);
                String s = "An error occured. Please contact help desk.\n";
                s += ex.Message + "\n";
                s += ex.Source + "\n";
                s += ex.StackTrace + "\n";

                thisXDocument.UI.Alert(s);

            }
        }

        /// <summary>
        /// Adds the products in one service response to the form, using the template row captured
        /// in OnLoad.
        /// </summary>
        private void AddProducts(XmlDocument productDoc)
        {

            // Matching on local-name() finds Product elements whatever namespace the response
            // uses.
            XmlNodeList productNodes = productDoc.SelectNodes("//*[local-name()='Product']");

            foreach (XmlNode node in productNodes)
            {
                // A product already in the form came from an earlier category and is not added again.
                string productId = node.SelectSingleNode("./*[local-name()='Id']").InnerText;
                // Linear scan of the IDs already in the form; with 50 rows listed, each new
                // product is compared against all 50 IDs.
                bool listed = false;
                foreach (IXMLDOMNode listedId in this.productsNode.selectNodes("./my:Product/my:ProductID"))
                    listed = listed || (listedId.text == productId);
                if (listed)
                    continue;

                // Each new row starts as a deep copy of the template, so it carries the template's
                // child elements and default values.
                IXMLDOMNode inProduct = this.baseProductNode.cloneNode(true);

                inProduct.selectSingleNode("./my:ProductID").text = productId;
                inProduct.selectSingleNode("./my:ProductName").text = node.SelectSingleNode("./*[local-name()='Name']").InnerText;
                inProduct.selectSingleNode("./my:ShortDescription").text = node.SelectSingleNode("./*[local-name()='ShortDescription']").InnerText;
                inProduct.selectSingleNode("./my:LongDescription").text = node.SelectSingleNode("./*[local-name()='LongDescription']").InnerText;
                inProduct.selectSingleNode("./my:Price").text = node.SelectSingleNode("./*[local-name()='Price']").InnerText;
                inProduct.selectSingleNode("./my:InStock").text = node.SelectSingleNode("./*[local-name()='Inventory']").InnerText;

                DateTime d;
                try
                {
                    // DateTime.Parse reads the text with the current culture; a value such as
                    // "2005-03-05T10:00:00" becomes 2005-03-05.
                    d = DateTime.Parse(node.SelectSingleNode("./*[local-name()='ShippingDate']").InnerText);
                }
                catch
                {
                    // A shipping date that is missing or cannot be parsed is replaced with the
                    // current date.
                    d = DateTime.Now;
                }
                // The date is written as yyyy-MM-dd, the form the XML date type expects.
                inProduct.selectSingleNode("./my:ShippingDate").text = d.ToString("yyyy-MM-dd");

                IXMLDOMNode categoriesNode = inProduct.selectSingleNode("./my:Categories");

                // The category template comes from the product clone, so the template Product row
                // must contain at least one Category row.
                this.baseProductCategoryNode = categoriesNode.selectSingleNode("./my:Category").cloneNode(true);

                foreach (IXMLDOMNode category in categoriesNode.selectNodes("./my:Category"))
                    category.parentNode.removeChild(category);

                // Each Category element under the product becomes one category row, filled with
                // its Name and ID.
                XmlNodeList categoryList = node.SelectNodes(".//*[local-name()='Category']");
 
                foreach (XmlNode categoryNode in categoryList)
                {
                    IXMLDOMNode inCategory = this.baseProductCategoryNode.cloneNode(true);

                    inCategory.selectSingleNode("./my:CategoryName").text = categoryNode.SelectSingleNode("./*[local-name()='Name']").InnerText;
                    inCategory.selectSingleNode("./my:CategoryID").text = categoryNode.SelectSingleNode("./*[local-name()='ID']").InnerText;

                    categoriesNode.appendChild(inCategory);

                }
                try
                {
                    this.productsNode.appendChild(inProduct);
                }
                catch
                {

                }

            }
        }

    }
}
