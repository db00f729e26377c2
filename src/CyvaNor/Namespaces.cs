// Namespaces the scripts import that no type fills yet.

namespace CyvaNor.Misc { }
namespace CyvaNor.UI { }
namespace CyvaNor.Resource { }
namespace CyvaNor.Msgnal { }
namespace CyvaNor.Input { }
namespace CyvaNor.AssetManage { }
namespace CyvaNor.MessageBoxUI { }
namespace CyvaNor.Declarations.Extension { }
namespace CyvaNor.Declarations.Define { }
namespace CyvaNor.Declarations.DataDefine { }
