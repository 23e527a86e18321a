/*
 * Lazily created plain singleton; player forwards to Player.instance on every read, while mole is
 * a stored field.
 */
namespace TLC
{
    public class Game
    {
        public static Game _instance;

        public static Game instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Game();

                return _instance;
            }
        }

        public Player player => Player.instance;

        public Mole mole;
    }
}
