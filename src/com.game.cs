// The game's own namespaces that BossBattleModel imports; nothing in src uses a type of them.
namespace com.game
{
}

namespace com.game.data
{
}

namespace com.game.module.battle
{
}
