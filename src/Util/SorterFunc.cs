/*
 * Declares a generic delegate that maps one T value to an object.
 */
namespace Util
{
    public delegate object SorterFunc<T>(T t);
}
