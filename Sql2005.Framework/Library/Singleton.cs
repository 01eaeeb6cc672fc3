using System;

namespace Sql2005.Framework.Library
{
    /// <summary>
    /// The ultimate thread-safe singleton factory class.
    /// Has nothing to do with Sql2005 framework but still might
    /// be useful for him.
    /// </summary>
    /// <typeparam name="T">A class that is to be turned singleton</typeparam>
    public class Singleton<T>
    {
        // the static singleton
        public static T Instance { get { return SingletonCreator.instance; } }

        // note that here the class name does not matter
        class SingletonCreator
        {
            /// <summary>
            /// Activator.CreateInstance is called with nonPublic true, so T may keep its
            /// constructor private and still get one shared instance, built on first access to
            /// Instance.
            /// </summary>
            public SingletonCreator() { }

            // the only member of this class is maintained by the CLR
            internal static readonly T instance
                // the constructor is invoked at INSTANTIATION TIME
                // which is the middle of the static constructor call
                = (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
