using System;
using System.Windows.Input;

namespace VALMEBEX.Update.Common.UI.Framework
{
    /// <summary>
    /// Allows you to globally specify key bindings (i.e., "Shortcuts") for 
    /// commands.
    /// 
    /// For example, to specify CTRL+S as the keyboard shortcut to save a 
    /// document, declare the SaveDocument method as:
    /// 
    /// [KeyGesture( Key.S, ModifierKeys.Control )]
    /// public void SaveDocument() { ... }
    /// 
    /// </summary>
    [AttributeUsage( AttributeTargets.Method, Inherited = true, AllowMultiple = true )]
    public sealed class KeyGestureAttribute : Attribute
    {
        /// <summary>
        /// Specify a key for this keyboard shortcut.  For example, Key.S for
        /// CTRL+S
        /// </summary>
        public Key Key { get; private set; }

        /// <summary>
        /// Specify the modifier keys (e.g., shift, ctrl, alt, or combinations
        /// of the three) to this keyboard shortcut.  For example, 
        /// ModifierKeys.Control for CTRL+S.
        /// </summary>
        public ModifierKeys ModifierKeys { get; private set; }

        /// <summary>
        /// Instantiate an instance of this class.
        /// </summary>
        /// <param name="key">Specify a key for this keyboard shortcut</param>
        /// <param name="modifierKeys">Specify the modifier keys to use</param>
        public KeyGestureAttribute( Key key, ModifierKeys modifierKeys )
        {
            // Several attributes may be stacked on one method, giving it more than one shortcut.
            this.Key = key;
            this.ModifierKeys = modifierKeys;
        }
    }
}
