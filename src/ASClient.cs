// LoginController and LoginModel import this namespace; nothing of the game is declared in it.
namespace ASClient
{
}
