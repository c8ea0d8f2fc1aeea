// The game's own namespace; its classes live in the global namespace, so it is empty.
namespace Ixlerix { }
