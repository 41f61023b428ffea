// Namespace that RENLEZA/DeliveryBox/MainView.cs imports; it holds none of the types that file uses.

namespace DataBase.EnumResources { }
