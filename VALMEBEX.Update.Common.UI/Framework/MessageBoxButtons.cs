/*
 * Describes a message box's button captions plus optional indexes of the default and cancel
 * buttons, built fluently from Create. Each setter returns the same instance, so calls chain, e.g.
 * Create("Yes", "No").DefaultAndCancelButtonIndexesAre(0, 1).
 */
namespace VALMEBEX.Update.Common.UI.Framework
{
	public class MessageBoxButtons : IMessageBoxButtons
	{
		public string[] Buttons { get; set; }

		public int? DefaultButtonIndex { get; set; }

		public int? CancelButtonIndex { get; set; }

		public static MessageBoxButtons Create(params string[] buttons)
		{
			return new MessageBoxButtons
			{
				Buttons = buttons,
				DefaultButtonIndex = null,
				CancelButtonIndex = null
			};
		}

		public IMessageBoxButtons DefaultButtonIndexIs(int defaultButtonIndex)
		{
			DefaultButtonIndex = defaultButtonIndex;
			return this;
		}

		public IMessageBoxButtons CancelButtonIndexIs(int cancelButtonIndex)
		{
			CancelButtonIndex = cancelButtonIndex;
			return this;
		}

		public IMessageBoxButtons DefaultAndCancelButtonIndexesAre(int defaultButtonIndex, int cancelButtonIndex)
		{
			DefaultButtonIndex = defaultButtonIndex;
			CancelButtonIndex = cancelButtonIndex;
			return this;
		}

		/// <summary>
		/// Private, so instances come only from Create.
		/// </summary>
		private MessageBoxButtons()
		{
		}
	}
}
