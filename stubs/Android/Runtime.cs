// Stand-in for Mono.Android's Android.Runtime: the handle-ownership flag that an Application's constructor takes.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }
}
