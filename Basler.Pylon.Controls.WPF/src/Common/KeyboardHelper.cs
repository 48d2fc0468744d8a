/*
 * Extension that checks a pressed key plus the current Keyboard.Modifiers against a list of key
 * gestures; a null or empty list never matches.
 */
namespace Basler.Pylon.Controls.WPF.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    internal static class KeyboardHelper
    {
        public static bool IsShortcutMatches(this IList<KeyGesture> awaitedKeyGestures, Key key)
        {
            if (awaitedKeyGestures != null && awaitedKeyGestures.Count > 0)
            {
                // Modifiers and key are matched separately across the list.
                return awaitedKeyGestures.Select(x => x.Modifiers).Contains(Keyboard.Modifiers) &&
                       awaitedKeyGestures.Select(x => x.Key).Contains(key);
            }

            return false;
        }
    }
}
