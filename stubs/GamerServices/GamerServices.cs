// Stand-in for Microsoft.Xna.Framework.GamerServices, XNA's Xbox LIVE sign-in part, which
// MonoGame does not carry. The game's files import the namespace and call nothing in it, so the
// stand-in is the empty namespace alone.
namespace Microsoft.Xna.Framework.GamerServices
{
}
