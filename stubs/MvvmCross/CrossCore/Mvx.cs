// Stand-in for MvvmCross 3 (Cirrious.CrossCore.Mvx), which no registry serves: a small IoC container
// with only the members this program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        private static readonly object Locker = new object();
        private static readonly Dictionary<Type, Func<object>> Factories = new Dictionary<Type, Func<object>>();

        public static T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            lock (Locker)
            {
                Factories[typeof(TInterface)] = () => instance;
            }
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
        {
            var created = new Lazy<object>(() => IocConstruct(typeof(TType)));
            lock (Locker)
            {
                Factories[typeof(TInterface)] = () => created.Value;
            }
        }

        public static T IocConstruct<T>() where T : class
        {
            return (T)IocConstruct(typeof(T));
        }

        public static object IocConstruct(Type type)
        {
            var constructors = type.GetTypeInfo().DeclaredConstructors
                .Where(c => c.IsPublic && !c.IsStatic)
                .OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType)))
                {
                    try
                    {
                        return constructor.Invoke(parameters.Select(p => Resolve(p.ParameterType)).ToArray());
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }

            throw new InvalidOperationException(string.Format("No constructor of {0} can be resolved", type.FullName));
        }

        private static bool CanResolve(Type type)
        {
            lock (Locker)
            {
                return Factories.ContainsKey(type);
            }
        }

        private static object Resolve(Type type)
        {
            Func<object> factory;
            lock (Locker)
            {
                if (!Factories.TryGetValue(type, out factory))
                {
                    // In this stub an unregistered type throws InvalidOperationException, unlike
                    // MvvmCross, which throws its own MvxIoCResolveException.
                    throw new InvalidOperationException(string.Format("{0} is not registered", type.FullName));
                }
            }

            return factory();
        }
    }
}
