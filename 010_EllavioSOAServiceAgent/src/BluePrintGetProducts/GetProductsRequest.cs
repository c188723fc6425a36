namespace Ellavio.SOA.ServiceAgent.BluePrintGetProducts
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetProductsService")]
	public class GetProductsRequest
	{
		/// <remarks/>
		public string CategoryId;

		/// <remarks/>
		public string NameContains;

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Keyword", IsNullable=false)]
		public string[] Keywords;

		/// <remarks/>
		public GetProductsRequestPrice Price;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetProductsService")]
	public class GetProductsRequestPrice
	{
		/// <remarks/>
		public decimal Minimum;

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MinimumSpecified;

		/// <remarks/>
		public decimal Maximum;

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaximumSpecified;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/ProductSystem/GetProductsService")]
	public class GetProductsResponseProduct
	{
		/// <remarks/>
		public string Id;

		/// <remarks/>
		public string Name;

		/// <remarks/>
		public string ShortDescription;

		/// <remarks/>
		public string SmallImageUrl;

		/// <remarks/>
		public string SmallImageAltText;

		/// <remarks/>
		public decimal Price;
	}
}
