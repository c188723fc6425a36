/*
 * Holds the settings of one region and renders them, with its nested properties element as
 * content, as a single XML string. GenerateRegionXml needs Properties to be assigned first,
 * because it calls GetPropertiesXml on it.
 */
namespace Microsoft.Solutions.Common
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    /// Represents a common definition of a region.
    /// </summary>
    public class IBFRegion
    {
        #region Private Data

        private string metadataScopeName = "";
        private string associationName = "";
        private bool isEnabled = true;
        private IBFRegionProperties regionProps = null;

        #endregion

        #region Public Properties

        public string MetadataScopeName
        {
            get { return metadataScopeName; }
            set { metadataScopeName = value; }
        }

        public string AssociationName
        {
            get { return associationName; }
            set { associationName = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public IBFRegionProperties Properties
        {
            get { return regionProps; }
            set { regionProps = value; }
        }

        #endregion

        #region Public Interface

        public string GenerateRegionXml()
        {
            // The namespace is declared on this element so that the iwb-prefixed RegionProperties
            // child resolves. Enabled is lowercased, so the default renders as Enabled="true".
            string region = @"<iwb:Region MetadataScopeName=""{0}"" AssociationName=""{1}"" Enabled=""{2}"" xmlns:iwb=""http://schemas.microsoft.com/InformationBridge/2004"" >{3}</iwb:Region>";

            return string.Format(region,
                this.MetadataScopeName,
                this.AssociationName,
                this.IsEnabled.ToString().ToLower(),
                this.Properties.GetPropertiesXml());
        }

        #endregion
    }
}
