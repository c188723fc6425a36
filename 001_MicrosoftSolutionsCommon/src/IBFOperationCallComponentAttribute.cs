/*
 * Operation attribute that also records a timeout and the port, class and method a call is routed
 * to, and renders them as attributes of an OperationCallComponent start tag.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	using System.Reflection;
	#endregion

	/// <summary>
	/// Summary description for IBFOperationCallComponentAttribute.
	/// </summary>
	public class IBFOperationCallComponentAttribute : IBFOperationAttribute
	{
		private int timeOut = 0;
		private string portName = "";
		private string className = "";
		private string methodName = "";

		public IBFOperationCallComponentAttribute(string opName) : base(opName)
		{
		}

		public int TimeOut
		{
			get { return timeOut; }
			set { timeOut = value; }
		}

		public string PortName
		{
			get { return portName; }
			set { portName = value; }
		}

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		public string MethodName
		{
			get { return methodName; }
			set { methodName = value; }
		}

		public override string GenerateOperationPreamble()
		{
			if(MethodInfo != null)
			{
				if(0 >= PortName.Length)
				{
					string appName = MethodInfo.DeclaringType.Assembly.FullName;
					appName = appName.Split(new char [] {','})[0];
					this.PortName = appName;
				}

				if(0 >= ClassName.Length)
					this.ClassName = MethodInfo.DeclaringType.FullName;

				if(0 >= MethodName.Length)
					this.MethodName = MethodInfo.Name;
			}

			// With no MethodInfo and nothing assigned, PortName, ClassName and MethodName render
			// as empty attributes and TimeOut renders as 0.
			string pre = "<Operation xsi:type='OperationCallComponent' Name='{0}' TimeOut='{1}' IsUpdate='{2}' PortName='{3}' ClassName='{4}' MethodName='{5}'>";

			
			return string.Format(pre, 
				OperationName, 
				TimeOut, 
				IsUpdate.ToString().ToLower(), 
				PortName, 
				ClassName, 
				MethodName);
		}
	}
}
