/*
 * Base user control for a hosted region. The host pushes data, frame type, a frame proxy and
 * visual styles through write-only properties, and each setter, except HostType, forwards to a
 * virtual hook that subclasses override. The styling helpers do nothing until VisualStyle has been
 * set.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using Microsoft.InformationBridge.Framework.Interfaces;
	#endregion

	/// <summary>
	/// Summary description for UIBase.
	/// </summary>
	public class UIBase : System.Windows.Forms.UserControl, IRegion
	{
		protected IRegionFrameProxy frameProxy;
		protected IVisualStyles visualStyles;
		protected XmlNode regData;
		protected FrameType frameType;

		protected System.ComponentModel.Container components = null;

		#region Protected Methods

		protected virtual void PropertyChanged (XmlNode data)
		{
		}

		protected virtual void AddCustomMenus(IRegionFrameProxy frameProxy)
		{
		}

		protected virtual void RemoveCustomMenus(IRegionFrameProxy frameProxy)
		{
		}

		protected virtual void UpdateDisplay(IVisualStyles visualStyles)
		{
			// Only this control and its direct children are restyled; controls nested inside
			// containers are not reached.
			ApplyNormalStyle(this);

			foreach(Control control in this.Controls)
				ApplyNormalStyle(control);
		}

		#endregion

		#region Private Methods

		private void NotifyPropChange()
		{
			if(null != regData)
				PropertyChanged(regData);
		}

		#endregion

		#region Framework Callbacks

		public XmlNode Data
		{
			set 
			{
				// The node is deep-cloned so that later changes to the host's node do not reach
				// the stored copy; PropertyChanged then receives the clone.
				regData = value.Clone();
				NotifyPropChange();
			}
		}

		public FrameType HostType
		{
			set
			{
				frameType = value;
			}
		}

		public IRegionFrameProxy HostProxy
		{
			set
			{
				// Menus are removed from the previous proxy before they are added to the new one.
				// On the first assignment the previous proxy is null, which overrides must accept.
				RemoveCustomMenus(frameProxy);
				frameProxy = value;
				AddCustomMenus(frameProxy);
			}
		}

		public IVisualStyles VisualStyle
		{
			set
			{
				visualStyles = value;
				UpdateDisplay(visualStyles);
			}
		}
		
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}	

		#region Helper Methods

		/// <summary>
		/// Applies the bold font with the same background and text colors that ApplyNormalStyle
		/// uses.
		/// </summary>
		protected void ApplyBoldStyle(Control control)
		{
			if(null != visualStyles)
			{
				control.Font	   = visualStyles.GetFont(Fonts.Bold);
				control.BackColor  = visualStyles.GetColor(Colors.ControlBackColor);
				control.ForeColor  = visualStyles.GetColor(Colors.ControlText);	
			}
		}

		protected void ApplyNormalStyle(Control control)
		{
			if(null != visualStyles)
			{
				control.Font	   = visualStyles.GetFont(Fonts.Normal);
				control.BackColor  = visualStyles.GetColor(Colors.ControlBackColor);
				control.ForeColor  = visualStyles.GetColor(Colors.ControlText);	
			}
		}

		#endregion

	}
}
