namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// The buttons of a message box, with the optional default and cancel button indexes.
	/// </summary>
	public interface IMessageBoxButtons
	{
		string[] Buttons { get; }

		int? DefaultButtonIndex { get; }

		int? CancelButtonIndex { get; }

		IMessageBoxButtons DefaultButtonIndexIs(int defaultButtonIndex);

		IMessageBoxButtons CancelButtonIndexIs(int cancelButtonIndex);

		IMessageBoxButtons DefaultAndCancelButtonIndexesAre(int defaultButtonIndex, int cancelButtonIndex);
	}
}
