/*
 * Drives an enemy that moves in short bursts separated by random pauses, using state held in
 * BaseEnemy. The constructor loads the animations and sounds, sets the speed and a flat bounding
 * box, and picks a first pause seeded by tileX. In Update a dead jelly only falls and plays its
 * death animation. Otherwise the pause counts down, then the move sound plays and a 0.4-second
 * burst of MoveLeftAndRight runs, after which a new random pause starts.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace KillerCrypt
{
    public class Jelly : BaseEnemy
    {
        const float MoveSpeed = 160.0f;
        protected float moveTime = 0.4f;
        protected const float MaxMoveTime = 0.4f;
        protected float movePauseTime = 0.7f;
        protected const float MaxMovePauseTime = 3.0f;
        protected const float MinMovePauseTime = 0.7f;

        Animation moveAnimation;
        Animation dieAnimation;
        Animation idleAnimation;

        SoundEffect moveSound;

        public Jelly(Level level, int x, int y, Vector2 position, string spriteSet)
        {
            this.level = level;

            tileX = x;
            tileY = y;

            this.position = position;
            // Records the spawn position as origin.
            this.origin = new Vector2(position.X, position.Y);

            LoadContent(spriteSet);

            movePauseTime = GetRandom(tileX, MinMovePauseTime, MaxMovePauseTime);
        }

        public void LoadContent(String spriteSet)
        {
            spriteSet = "Sprites/" + spriteSet + "/";

            moveAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Walk"), 0.15f, true);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Die"), 0.05f, false);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.1f, true);

            dieSound = Level.Content.Load<SoundEffect>("Sounds/JellyDie");
            moveSound = Level.Content.Load<SoundEffect>("Sounds/JellyMove");
            hitSound = Level.Content.Load<SoundEffect>("Sounds/EnemyHit");

            sprite.PlayAnimation(idleAnimation);
            
            Speed = MoveSpeed;

            
            // Hitbox is 80% of the frame width, centred, and its bottom 20% of height. A 64x64
            // frame gives width 51, left 6, height 12, top 52.
            int width = (int)(idleAnimation.FrameWidth * 0.8);
            int left = (idleAnimation.FrameWidth - width) / 2;

            int height = (int)(idleAnimation.FrameHeight * 0.2);
            int top = idleAnimation.FrameHeight - height;

            localBounds = new Rectangle(left, top, width, height);
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed =  (float)gameTime.ElapsedGameTime.TotalSeconds; 

            if (isDead)
            {
                HandleFalling(elapsed);
                // The early return keeps a dead jelly from pausing or moving while it still falls.
                sprite.PlayAnimation(dieAnimation);
                return;
            }

            //handle pauses from when the jelly stops to make a sound until it is done
            //makes a sound, pauses, doesnt move, etc
            if (movePauseTime >= 0)
            {
                // The frame on which the pause reaches 0 only arms moveTime and plays the sound;
                // movement starts on the next frame.
                movePauseTime -= elapsed;
                if (movePauseTime <= 0)
                {
                    moveTime = MaxMoveTime;
                    moveSound.Play();
                }
                return;
            }

            if (moveTime >= 0)
            {
                moveTime -= elapsed;
                MoveLeftAndRight(gameTime, elapsed);

                // waitTime is inherited and read after MoveLeftAndRight, so the idle animation
                // shows while it stays positive during a burst.
                if (waitTime > 0)
                {
                    sprite.PlayAnimation(idleAnimation);
                }
                else
                {
                    sprite.PlayAnimation(moveAnimation);
                }

                if (moveTime <= 0)
                {
                    // The seed adds whole elapsed game seconds to tileX, so later pauses vary
                    // instead of repeating the constructor's value.
                    movePauseTime = GetRandom((int)(tileX + gameTime.TotalGameTime.TotalSeconds), MinMovePauseTime, MaxMovePauseTime);
                    sprite.PlayAnimation(idleAnimation);
                }
            }
        }
    }
}
