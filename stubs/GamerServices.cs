// Stand-in for XNA's GamerServices, the console's sign-in service, which MonoGame lacks.
// Nobody signs in here: the guide is never shown and the component does nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
