/*
 * Runs the pause menu as a small state machine with two screens: the main screen with one "Quit
 * Game" option, and a confirm screen with "No" and "Yes". Until an option is chosen, each Update
 * reads the keyboard and gamepad to move the highlight or record a selection. The next Update then
 * acts on the highlighted option. "Quit" opens the confirm screen, "No" goes back, and "Yes" sets
 * selectedOption to QuitGame, which the caller polls through GetSelectedOption. Callers render
 * through GetCurrentMenuOptions and GetCurrentPauseMessage. ResetPauseOverlay restores the
 * starting state and is called by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace KillerCrypt
{
    public class PauseOverlay
    {
        #region Private Fields

        private const string pauseButton = "Start";
        private const string selectButton = "A";

        /// <summary>
        /// The format string refers only to argument {1}, so the text reads "Press 'Start' to
        /// unpause.".
        /// </summary>
        private static string MainMenuMessage = string.Format("Press '{1}' to unpause.", selectButton, pauseButton);
        private static string ConfirmQuitMessage = "Are you sure you want to quit the game?";

        private PauseOverlayMode pauseOverlayMode;
        private SelectedPauseOption selectedOption;

        private bool isMenuOptionSelected;
        /// <summary>
        /// Index of the highlighted option in the current list; ChangeMenuOption keeps it in step
        /// with the IsHighlighted flags.
        /// </summary>
        private int currMenuOptionIndex;

        private List<MenuOption> mainMenuOptions = new List<MenuOption>();
        private List<MenuOption> confirmQuitOptions = new List<MenuOption>();

        /// <summary>
        /// Scales the thumbstick Y value before the ±0.5 thresholds; at 1 the value is unchanged.
        /// </summary>
        private float MovementScale = 1f;
        private KeyboardState keyboardState;
        private GamePadState gamepadState;
        private GamePadState previousGamePadState;
        private KeyboardState prevKeyboardState;
        /// <summary>
        /// Allows only one step per push of a direction; it is set again only once no direction is
        /// held.
        /// </summary>
        private bool allowMenuChange = true;

        #endregion

        #region Public Properties
        private enum PauseOverlayMode
        {
            PauseMenu,
            ConfirmQuit,
        }
        public enum SelectedPauseOption
        {
            None,
            QuitGame,
        }
        #endregion

        public PauseOverlay()
        {
            this.ResetPauseOverlay();
        }

        public void ResetPauseOverlay()
        {
            InitializeMenuOptions();
            // Records the current input so a button already held when the menu opens does not
            // count as a new press on the first HandleInput.
            keyboardState = Keyboard.GetState();
            gamepadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);
            allowMenuChange = true;
            isMenuOptionSelected = false;
            selectedOption = SelectedPauseOption.None;
            pauseOverlayMode = PauseOverlayMode.PauseMenu;
            currMenuOptionIndex = 0;
        }

        private void InitializeMenuOptions()
        {
            // Both lists are rebuilt with their first option highlighted, matching an index of 0.
            this.mainMenuOptions.Clear();
            this.mainMenuOptions.Add(new MenuOption("Quit Game", "Quit", true));

            this.confirmQuitOptions.Clear();
            this.confirmQuitOptions.Add(new MenuOption("No", "No", true));
            this.confirmQuitOptions.Add(new MenuOption("Yes", "Yes", false));
        }

        public List<MenuOption> GetCurrentMenuOptions()
        {
            var output = pauseOverlayMode == PauseOverlayMode.PauseMenu ?
                          mainMenuOptions :
                          confirmQuitOptions;
            return output;
        }

        public string GetCurrentPauseMessage()
        {
            var output = pauseOverlayMode == PauseOverlayMode.PauseMenu ?
                          MainMenuMessage :
                          ConfirmQuitMessage;
            return output;
        }

        public SelectedPauseOption GetSelectedOption()
        {
            return selectedOption;
        }

        private void ChangeMenuOption(MovementDirection direction)
        {
            if (!allowMenuChange)
            {
                return;
            }
            // Picks the list for the current screen, so the index moves within the list the player
            // sees.
            var currMenu = pauseOverlayMode == PauseOverlayMode.PauseMenu ?
                          mainMenuOptions :
                          confirmQuitOptions;

            // Moves stop at either end; on the confirm screen, Down moves from "No" (0) to "Yes"
            // (1), and pressing Down again stays at 1.
            if (direction == MovementDirection.LeftOrUp && currMenuOptionIndex > 0)
            {
                currMenu[currMenuOptionIndex].IsHighlighted = false;
                currMenuOptionIndex--;
                currMenu[currMenuOptionIndex].IsHighlighted = true;
            }
            else if (direction == MovementDirection.RightOrDown && currMenuOptionIndex + 1 < currMenu.Count)
            {
                currMenu[currMenuOptionIndex].IsHighlighted = false;
                currMenuOptionIndex++;
                currMenu[currMenuOptionIndex].IsHighlighted = true;
            }
        }

        private void HandleInput()
        {
            // The previous states are saved before reading new ones, so a selection counts only on
            // the frame the button changes from up to down.
            previousGamePadState = gamepadState;
            prevKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();
            gamepadState = GamePad.GetState(ActivePlayerIndex.ActiveIndex);
            float leftThumbY = gamepadState.ThumbSticks.Left.Y * MovementScale;

            // Selection wins over movement, and only a new press of Space or the A button counts.
            if (keyboardState.IsKeyDown(Keys.Space) && prevKeyboardState.IsKeyUp(Keys.Space) ||
                gamepadState.IsButtonDown(Buttons.A) && previousGamePadState.IsButtonUp(Buttons.A))
            {
                isMenuOptionSelected = true;
            }
            else if (keyboardState.IsKeyDown(Keys.Up) || leftThumbY >= 0.5 || gamepadState.IsButtonDown(Buttons.DPadUp))
            {
                ChangeMenuOption(MovementDirection.LeftOrUp);
                allowMenuChange = false;
            }
            else if (keyboardState.IsKeyDown(Keys.Down) || leftThumbY <= -0.5 || gamepadState.IsButtonDown(Buttons.DPadDown))
            {
                ChangeMenuOption(MovementDirection.RightOrDown);
                allowMenuChange = false;
            }
            else
            {
                // Only neutral input allows the next step.
                allowMenuChange = true;
            }
        }

        public void Update()
        {
            // A selection is handled on the Update after the press, not the frame it was made.
            if (!isMenuOptionSelected)
            {
                HandleInput();
                return;
            }

            // A menu option has been selected.

            // Get the currently displayed menu items.
            List<MenuOption> currPauseMenuOptions = GetCurrentMenuOptions();

            // Acts on each highlighted option; the flags normally keep exactly one highlighted.
            foreach (var option in currPauseMenuOptions)
            {
                if (!option.IsHighlighted)
                {
                    continue;
                }

                if (pauseOverlayMode == PauseOverlayMode.PauseMenu)
                {
                    switch (option.MenuValue)
                    {
                        case "Quit":
                            pauseOverlayMode = PauseOverlayMode.ConfirmQuit;
                            // Resetting the index matches the highlight that InitializeMenuOptions
                            // sets on the first option below.
                            currMenuOptionIndex = 0;
                            break;
                        default:
                            // A value this screen does not handle throws, so option values must
                            // match these cases exactly.
                            throw new Exception("Invalid Menu Option Selected.");
                    }
                }
                else
                {
                    switch (option.MenuValue)
                    {
                        case "No":
                            pauseOverlayMode = PauseOverlayMode.PauseMenu;
                            currMenuOptionIndex = 0;
                            break;
                        case "Yes":
                            // The screen stays on ConfirmQuit; quitting is left to the caller that
                            // reads GetSelectedOption.
                            selectedOption = SelectedPauseOption.QuitGame;
                            break;
                        default:
                            throw new Exception("Invalid Menu Option Selected.");
                    }
                }
            }

            // Rebuilding restores the default highlights for whichever screen is now shown;
            // selectedOption is left as it is.
            this.InitializeMenuOptions();
            isMenuOptionSelected = false;
        }
    }
}
