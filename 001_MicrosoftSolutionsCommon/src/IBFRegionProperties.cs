/*
 * Holds the display properties of a region and renders them as one RegionProperties element with
 * Body as its content; IBFRegion embeds this output in its own element.
 */
namespace Microsoft.Solutions.Common
{
    #region Using Directives


    #endregion

    /// <summary>
    /// Summary description for IBFRegionProperties.
    /// </summary>
    public class IBFRegionProperties
    {
        #region Private Data

        private string regionName = "";
        private string showAs = "ExpandedRegion";
        private string typeName = "";
        private string caption;
        private string description;
        private string body;

        #endregion

        #region Constructor

        public IBFRegionProperties()
        {
            // The default name is the object's hash code as decimal text, e.g. "46104728".
            // Distinct instances are not guaranteed distinct hash codes, so assign RegionName
            // where names must differ.
            this.regionName = GetHashCode().ToString();
        }

        #endregion

        #region Public Properties

        public string RegionName
        {
            get { return regionName; }
            set { regionName = value; }
        }

        public string ShowAs
        {
            get { return showAs; }
            set { showAs = value; }
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        #endregion

        #region Public Interface

        public string GetPropertiesXml()
        {
            // Caption, Description and Body start out null, and string.Format renders null as
            // empty. A fresh instance therefore gives RegionName="<hash>" ShowAs="ExpandedRegion"
            // with empty TypeName, Caption and Description and no content. Body is inserted as raw
            // text, so it can carry child markup.
            string properties = @"<iwb:RegionProperties RegionName=""{0}"" ShowAs=""{1}"" TypeName=""{2}"" Caption=""{3}"" Description=""{4}"">{5}</iwb:RegionProperties>";

            return string.Format(properties,
                this.RegionName,
                this.ShowAs,
                this.TypeName,
                this.Caption,
                this.Description,
                this.Body);
        }

        #endregion
    }
}
