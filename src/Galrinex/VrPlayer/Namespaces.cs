// Namespaces that pages import without taking anything from them.
namespace Galrinex.VrPlayer.SDK { }
namespace Galrinex.VrPlayer.Service { }
namespace Galrinex.VrPlayer.Protocol { }
namespace Galrinex.VrPlayer.Delegate { }
namespace Galrinex.VrPlayer.UI { }
