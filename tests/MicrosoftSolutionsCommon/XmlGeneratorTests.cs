/*
 * Checks the XML that the reference, region and operation-attribute types generate, by parsing
 * each result and reading names, attributes and order. CustomerReference is a BaseReference with a
 * single CustomerID field, and Customer() builds the same instance with scope CRM and entity
 * Customer for every test. SerializeHelper is checked for round trips and for a null result on bad
 * input.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

namespace Microsoft.Solutions.Common.Tests
{
    /// <summary>
    /// XmlRoot names the serialized element Customer in place of the class name.
    /// </summary>
    [XmlRoot("Customer")]
    public class CustomerReference : BaseReference
    {
        public string CustomerID;
    }

    public class XmlGeneratorTests
    {
        static CustomerReference Customer()
        {
            return new CustomerReference { CustomerID = "C1", MetadataScopeName = "CRM", EntityName = "Customer" };
        }

        static XmlElement Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void GenerateReferencePutsTheSetNamesAsIbfAttributesOnTheRootOnly()
        {
            // A child named like the root (<CustomerID> under <Customer>) stays intact.
            XmlElement root = Load(Customer().GenerateReference());

            // The namespace the reference's attributes must carry; asking GetAttribute with this
            // namespace does not find attributes that lack it.
            const string ibf = "http://schemas.microsoft.com/InformationBridge/2004";
            Assert.Equal("CRM", root.GetAttribute("MetadataScopeName", ibf));
            Assert.Equal("Customer", root.GetAttribute("EntityName", ibf));
            // A ViewName that was never set produces no attribute at all, not an empty one.
            Assert.False(root.HasAttribute("ViewName", ibf));
            Assert.Equal("C1", root["CustomerID"].InnerText);
        }

        [Fact]
        public void GenerateIBFReferenceWrapsTheReferenceInContextInformation()
        {
            XmlElement root = Load(new IBFSmartTagReference { Reference = Customer() }.GenerateIBFReference());

            Assert.Equal("ContextInformation", root.LocalName);
            // On the ContextInformation wrapper the attributes are read without a namespace,
            // unlike on the reference's own root.
            Assert.Equal("CRM", root.GetAttribute("MetadataScopeName"));
            Assert.False(root.HasAttribute("ViewName"));
            Assert.Equal("Reference/Customer", root.FirstChild.LocalName + "/" + root.FirstChild.FirstChild.LocalName);
            // Without a Reference, generation throws ArgumentNullException and produces no empty
            // context.
            Assert.Throws<ArgumentNullException>(() => new IBFSmartTagReference().GenerateIBFReference());
        }

        [Fact]
        public void RegionXmlHoldsItsPropertiesAndTheAnnotatedReferencesInOrder()
        {
            AnnotatedReferences refs = new AnnotatedReferences();
            // The first reference is raw serializer output and the second comes from
            // GenerateReference; both are taken as strings.
            refs.Add(new AnnotatedReference { Caption = "First", Reference = SerializeHelper.Serialize(Customer()).OuterXml });
            refs.Add(new AnnotatedReference { Caption = "Second", Reference = Customer().GenerateReference() });
            IBFRegion region = new IBFRegion { MetadataScopeName = "CRM", IsEnabled = false,
                Properties = new IBFRegionProperties { RegionName = "Orders", Body = refs.GenerateReferencesXml() } };

            XmlElement root = Load(region.GenerateRegionXml());

            XmlElement props = (XmlElement)root.FirstChild;
            // IsEnabled false is written in lower case.
            Assert.Equal("false", root.GetAttribute("Enabled"));
            Assert.Equal("Orders", props.GetAttribute("RegionName"));
            // ShowAs comes out as ExpandedRegion even though it was never set.
            Assert.Equal("ExpandedRegion", props.GetAttribute("ShowAs"));
            // props.FirstChild is the body, whose children keep the order in which the references
            // were added.
            Assert.Equal(new[] { "First", "Second" }, props.FirstChild.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("Caption")));
        }

        [Fact]
        public void SerializeHelperRoundTripsAndGivesNullOnFailure()
        {
            CustomerReference back = (CustomerReference)SerializeHelper.Deserialize(typeof(CustomerReference), SerializeHelper.Serialize(Customer()));

            Assert.Equal("C1", back.CustomerID);
            Assert.Equal("CRM", back.MetadataScopeName);
            // A root that does not match the type gives null and does not throw.
            Assert.Null(SerializeHelper.Deserialize(typeof(CustomerReference), Load("<Other/>")));
            // Serializing a string as a CustomerReference also gives null.
            Assert.Null(SerializeHelper.Serialize("text", typeof(CustomerReference)));
        }

        [Fact]
        public void OperationPreambleGivesTheNameAndLowerCaseIsUpdate()
        {
            // Uses double quotes, the literal type text and a lower-case IsUpdate.
            Assert.Equal("<Operation xsi:type=\"Your Type Here\" Name=\"Find\" IsUpdate=\"true\" >",
                new IBFOperationAttribute("Find") { IsUpdate = true }.GenerateOperationPreamble());
        }

        [Fact]
        public void CallComponentPreambleFillsBlankNamesFromTheMethodAndKeepsSetOnes()
        {
            // ClassName is set while MethodName is not; the MethodInfo supplies the names that are
            // left blank.
            IBFOperationCallComponentAttribute op = new IBFOperationCallComponentAttribute("Find") { TimeOut = 30, ClassName = "Given",
                MethodInfo = typeof(XmlGeneratorTests).GetMethod("OperationPreambleGivesTheNameAndLowerCaseIsUpdate") };

            // This preamble uses single quotes, and PortName is filled even though it was never
            // set.
            Assert.Equal("<Operation xsi:type='OperationCallComponent' Name='Find' TimeOut='30' IsUpdate='false' PortName='Ellavio.Tests' " +
                "ClassName='Given' MethodName='OperationPreambleGivesTheNameAndLowerCaseIsUpdate'>", op.GenerateOperationPreamble());
        }
    }
}
