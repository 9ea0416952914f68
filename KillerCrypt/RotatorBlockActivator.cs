/*
 * Watches the RotatorBlocks found among the level's interactive objects at construction and, the
 * first time all of them reach their target rotations, plays a chime and calls Activate on each
 * assigned object, passing itself. The hasActivated latch makes this a one-time event, so later
 * rotations change nothing. Targets are supplied through ActivateableObjects after construction.
 */
namespace KillerCrypt {
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using System;
  using System.Collections.Generic;

  public class RotatorBlockActivator : IActivator, IUpdateable {
    private List<RotatorBlock> rotatorBlocks = new List<RotatorBlock>();
    private SoundEffect activateSound;
    private Level level;
    private bool hasActivated;
    private bool allowActivate = true;
    private List<IActivateable> activateableObjects = new List<IActivateable>();

    public List<RotatorBlock> RotatorBlocks {
      get { return rotatorBlocks; }
      set { rotatorBlocks = value; }
    }

    public Level Level {
      get { return level; }
    }

    public bool AllowActivate {
      get { return allowActivate; }
      set { allowActivate = value; }
    }

    public List<IActivateable> ActivateableObjects {
      get { return activateableObjects; }
      set { activateableObjects = value; }
    }

    public RotatorBlockActivator(Level level) {
      this.level = level;

      // A one-time snapshot: blocks added to the level after construction are not watched.
      foreach (IInteractive interactiveObject in level.InteractiveObjects) {
        if (interactiveObject != null && interactiveObject is RotatorBlock) {
          rotatorBlocks.Add((RotatorBlock)interactiveObject);
        }
      }

      activateSound = level.Content.Load<SoundEffect>("Sounds/EchoedChime");
    }

    public void Update(GameTime gameTime) {
      // Without this early return, an empty list would leave allBlocksRotated true and fire the
      // activation immediately.
      if (rotatorBlocks.Count == 0) {
        // No rotator blocks, just jump out.
        return;
      }

      // Check all rotator blocks to see if they reached their target rotation.
      // All of them must be reached to activate.
      bool allBlocksRotated = true;
      foreach (RotatorBlock rotatorBlock in rotatorBlocks) {
        // Exact equality is required; the loop checks every block without stopping early.
        if (rotatorBlock.CurrentRotation != rotatorBlock.TargetRotation) {
          allBlocksRotated = false;
        }
      }

      // hasActivated is never cleared here, so the chime and the activations happen at most once.
      if (!hasActivated && allBlocksRotated) {
        hasActivated = true;

        activateSound.Play();

        foreach (IActivateable activateableObject in activateableObjects) {
          if (activateableObject != null) {
            activateableObject.Activate(this);
          } else {
            // A null entry is logged and skipped, and the remaining objects are still activated.
            Console.WriteLine("No Activateable object assigned to this Rotator Block Activator");
          }
        }
      }
    }
  }
}
