/*
 * Reveals a stage summary one line at a time. Each UpdateStageSummary call adds the elapsed time.
 * Once a second has built up, it advances summaryLine to the next SummaryLine value and raises
 * PlaySound for that one update. The Display properties let drawing code show every line up to the
 * current one, and IsFinishedDisplayingSummary ends the sequence at ProceedToNextStage. Reset
 * returns to the start before the summary is shown again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace KillerCrypt
{
    public class StageSummary
    {
        #region MemberVariables

        private SummaryLine summaryLine;

        private const float MaxDelayTime = 1f; //The wait time after every line
        private bool playSound;
        private float delayTime;

        #endregion

        #region Properties

        public bool IsFinishedDisplayingSummary 
        { 
            get 
            {
                // Advancing stops here, so summaryLine never moves past ProceedToNextStage.
                return 
                    (this.summaryLine == SummaryLine.ProceedToNextStage) ? 
                    true : false;
            } 
        }

        public bool DisplayCoinsCollected 
        {
            get 
            {
                // The >= comparisons depend on SummaryLine values being declared in display order,
                // so earlier lines stay visible as later ones appear.
                return 
                    (this.summaryLine >= SummaryLine.CoinsCollected) ? 
                    true : false;
            }
        }

        public bool DisplayRelicsCollected
        {
            get
            {
                return
                    (this.summaryLine >= SummaryLine.RelicsCollected) ?
                    true : false;
            }
        }

        public bool DisplayStageScore
        {
            get
            {
                return
                    (this.summaryLine >= SummaryLine.StageScore) ?
                    true : false;
            }
        }

        public bool DisplayTotalScore
        {
            get
            {
                return
                    (this.summaryLine >= SummaryLine.TotalScore) ?
                    true : false;
            }
        }

        public bool DisplayProceedToNextStage
        {
            get
            {
                return
                    (this.summaryLine >= SummaryLine.ProceedToNextStage) ?
                    true : false;
            }
        }

        public bool PlaySound
        {
            get
            {
                return this.playSound;
            }
        }

        #endregion

        #region Initialization

        public void Reset()
        {
            this.delayTime = 0f;
            this.summaryLine = SummaryLine.None;
        }

        #endregion

        #region Updating

        public void UpdateStageSummary(GameTime gameTime)
        {
            // Cleared first, so PlaySound is true only during the single update in which a line
            // advanced.
            this.playSound = false;
            if (!this.IsFinishedDisplayingSummary)
            {
                this.delayTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (this.delayTime >= MaxDelayTime)
                {
                    // Steps to the next enum value through its integer value.
                    this.summaryLine = (SummaryLine)((int)this.summaryLine + 1);
                    // Any overshoot is discarded, so at 1/60 of a second per update each line
                    // takes about 60 updates.
                    this.delayTime = 0f;
                    this.playSound = true;
                }
            }
        }

        #endregion
    }

}
