// Replacement of WSE 2.0: its other namespaces, which the generated proxies import but use nothing from.
namespace Microsoft.Web.Services2.Addressing { class Unused { } }
namespace Microsoft.Web.Services2.Dime { class Unused { } }
namespace Microsoft.Web.Services2.Messaging { class Unused { } }
