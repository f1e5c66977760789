// Stands in for the UnityScript runtime: the scripts only need its namespace to exist.
namespace UnityScript.Lang { }
