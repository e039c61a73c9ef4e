using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace ModuleControls
{
	/// <summary>
	/// Raises Paint for the controls drawn by hand here: they do not call their stock OnPaint (it
	/// would draw the stock look over theirs), and Mono's Control.RaisePaintEvent does nothing,
	/// so the handlers are taken from the control's event list under the key Control keeps them
	/// by ("EventPaint" in .NET Framework, "PaintEvent" in Mono).
	/// </summary>
	internal static class PaintEventKey
	{
		internal static readonly object Value = Find();

		private static object Find()
		{
			foreach (FieldInfo field in typeof(Control).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				if (field.FieldType == typeof(object) && (field.Name == "EventPaint" || field.Name == "PaintEvent"))
					return field.GetValue(null);
			}
			return null;
		}

		/// <summary>Calls the Paint handlers in events; false when the key is unknown.</summary>
		internal static bool Raise(EventHandlerList events, Control sender, PaintEventArgs e)
		{
			if (Value == null)
				return false;
			PaintEventHandler handler = events[Value] as PaintEventHandler;
			if (handler != null)
				handler(sender, e);
			return true;
		}
	}
}
