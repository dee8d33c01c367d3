// Stand-in for namespaces the scripts import but take nothing from (a namespace needs a type to exist in an assembly).
namespace UnityEngine.Networking { internal static class Namespace { } }
namespace UnityEngine.SocialPlatforms { internal static class Namespace { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class Namespace { } }
namespace UnityEngine.Assertions { internal static class Namespace { } }
namespace Google.Play.Review { internal static class Namespace { } }
namespace NCMB { internal static class Namespace { } }
