// Stand-in for CRI Sofdec (CriWare for Unity), namespace CriMana. The game imports the namespace but plays no
// Sofdec movie, so it holds only the player type.
namespace CriMana
{
    public sealed class Player { }
}
