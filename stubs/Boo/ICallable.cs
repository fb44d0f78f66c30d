// Stand-in for Boo.Lang.ICallable, the Boo runtime's callable interface that UnityScript
// callbacks implement. Only the member the scripts call.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}
