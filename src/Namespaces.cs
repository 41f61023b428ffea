// Namespaces that files import with `using` but that hold none of the types those files use.

namespace CT.Popups { }
namespace DataTable { }
namespace Extension.DataBase { }
namespace Jobs2 { }
namespace ResultOrSuggestionPopupUtility { }
namespace Scene.Personal { }
namespace SceneTransit { }
namespace Ship { }
namespace StateMachine { }
namespace Text { }
