namespace Microsoft.Solutions.Common
{
	/// <summary>
	/// Summary description for Helper.
	/// </summary>
	public class Helper
	{
		public Helper()
		{
		}

		/// <summary>
		/// True only for a non-null string of length at least one; whitespace counts as valid.
		/// </summary>
		public static bool IsValidString(string val)
		{
			if((null != val) && (0 < val.Length))
				return true;
			return false;
		}
	}
}
