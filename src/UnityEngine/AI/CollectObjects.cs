/*
 * Three explicitly numbered modes; All is zero and so is the default.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All = 0,
        Volume = 1,
        Children = 2,
    }
}
