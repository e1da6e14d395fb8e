// Stand-in for UnityScript's Array, the type of game.enemies.
namespace UnityScript.Lang
{
    public class Array { }
}
