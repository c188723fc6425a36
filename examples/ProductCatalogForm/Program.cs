// Does InfoPath's part for the 011 product catalog form: opens the form's template data, calls
// _Startup, then the handler marked OnLoad, and prints the form's data (an Alert prints its text).
// The form doesn't log in: given a user and password, the example first does what the tray program
// would have done, through the same client proxy: points the agent at localhost:port and logs in
// (a failed login is printed and the form opens all the same).
using System;
using System.IO;
using System.Reflection;
using Ellavio.Common;
using Ellavio.ServiceAgent.Client;
using Microsoft.Office.Interop.InfoPath.SemiTrust;

public static class InfoPathHost
{
	public static void Login(string user, string password, int port)
	{
		ServiceAgentConfiguration config = new ServiceAgentConfiguration();
		foreach (FieldInfo system in typeof(DefaultSystemIndentifiers).GetFields())
		{
			config.SystemInfo.AddSystemInfoRow((string)system.GetValue(null), "localhost", port);
			config.CacheInfo.AddCacheInfoRow((string)system.GetValue(null), 30);
		}
		ServiceAgentProxy tray = new ServiceAgentProxy();
		tray.Initialize("ProductCatalogExample", false);
		tray.SetConfiguration(config);
		tray.Login(user, password);
	}

	public static XDocument OpenForm()
	{
		Type form = typeof(ProductCatalog.ProductCatalog);
		string folder = Path.Combine(Path.GetDirectoryName(form.Assembly.Location), "form");
		XDocument doc = new XDocument();
		IXMLDOMDocument3 dom = (IXMLDOMDocument3)doc.DOM;
		dom.loadXML(File.ReadAllText(Path.Combine(folder, "template.xml")));
		dom.setProperty("SelectionNamespaces", form.GetCustomAttribute<InfoPathNamespaceAttribute>().Namespaces);
		doc.DataObjects["categories"] = new DataObject();
		((IXMLDOMDocument3)doc.DataObjects["categories"].DOM).loadXML(File.ReadAllText(Path.Combine(folder, "categories.xml")));

		object code = Activator.CreateInstance(form);
		form.GetMethod("_Startup").Invoke(code, new object[] { new Application(), doc });
		foreach (MethodInfo handler in form.GetMethods())
			if (handler.GetCustomAttribute<InfoPathEventHandlerAttribute>()?.EventType == InfoPathEventType.OnLoad)
				handler.Invoke(code, new object[] { new DocReturnEvent() });
		return doc;
	}

	static void Main(string[] args)
	{
		try
		{
			if (args.Length >= 2)
				Login(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 8080);
		}
		catch (ServiceAgentException e)
		{
			Console.WriteLine("Login failed: " + e.Message);
		}
		Console.WriteLine(System.Xml.Linq.XDocument.Parse(OpenForm().DOM.xml));
	}
}
