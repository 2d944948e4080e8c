// ExclusiveValue.cs
namespace FwUpdate_HeadSet
{
    /// <summary>
    /// Guards one value with a private lock so that Get and Set on different threads do not
    /// interleave. Each call locks on its own, so a Get followed by a Set is not one atomic step.
    /// </summary>
    public class ExclusiveValue<T>
    {
        T myValue;
        object lockObj;
        private ExclusiveValue()
        {
        }
        public ExclusiveValue(T iniVal)
        {
            myValue = iniVal;
            lockObj = new object();
        }
        public T Get()
        {
            lock (lockObj) 
            {
                return myValue;
            }
        }

        public void Set(T prm)
        {
            lock (lockObj)
            {
                myValue = prm;
            }
        }
    }

}
