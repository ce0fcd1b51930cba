// Namespaces that game files import without using a type from them.
namespace Etc {
}

namespace Etc.Classes {
}

namespace Etc.Classes.Xml {
}

namespace Etc.Classes.File {
}

namespace Etc.Classes.Utils {
}

namespace Etc.Classes.Util {
}

namespace Etc.Classes.Help {
}
