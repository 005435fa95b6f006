/*
 * Kinds of update; UpdateManager starts only App and Object.
 */
namespace IXVEVO.ActiveCheckLocalMode.UpdateEngine
{
    enum UpdateCategory
    {
        App,
        Object,
        Aclm,
        HPAsset
    }
}
