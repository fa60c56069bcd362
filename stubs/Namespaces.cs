// Stand-in: namespaces that the scripts only import (Fabric, Lean, Unity's Analytics, Android and
// Serialization, Spine's Playables). Compiled with the scripts, since an empty namespace exists
// only in the assembly that declares it.
namespace Fabric {}
namespace Lean {}
namespace UnityEngine.Analytics {}
namespace UnityEngine.Android {}
namespace UnityEngine.Serialization {}
namespace Spine.Unity.Playables {}
