namespace Samurai.App.Common
{
}
