// Stands in for Office's shared type library (office.dll). The Outlook add-in only names its
// namespace in a using alias, so the namespace holds one of its types.
namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoTrue = -1 }
}
