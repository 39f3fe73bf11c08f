// The Shipment models name these namespaces of the generated client in their usings; nothing in
// them is used, so they are declared empty.
namespace UPSAPI.Converters { }
namespace UPSAPI.Utilities { }
namespace UPSAPI.Models { }
