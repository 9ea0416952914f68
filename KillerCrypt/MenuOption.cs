/*
 * Holds one menu entry: the text shown, a value string that menu code switches on, and highlight
 * and selection flags that callers set.
 */
namespace KillerCrypt
{
    public class MenuOption
    {
        private bool isSelected;
        private bool isHighlighted;
        private string displayText;
        private string menuValue;

        public bool IsSelected { get { return this.isSelected; } set { this.isSelected = value; } }
        public bool IsHighlighted { get { return this.isHighlighted; } set { this.isHighlighted = value; } }
        public string DisplayText { get { return this.displayText; } set { this.displayText = value; } }
        public string MenuValue { get { return this.menuValue; } set { this.menuValue = value; } }

        /// <summary>
        /// With this constructor, IsHighlighted starts as false.
        /// </summary>
        public MenuOption(string displayText, string menuValue)
        {
            this.DisplayText = displayText;
            this.MenuValue = menuValue;
        }

        /// <summary>
        /// PauseOverlay uses this constructor to mark which option starts highlighted.
        /// </summary>
        public MenuOption(string displayText, string menuValue, bool isHighlighted)
        {
            this.DisplayText = displayText;
            this.MenuValue = menuValue;
            this.IsHighlighted = isHighlighted;
        }
    }
}
