// Stand-in for Zenject (Extenject), the dependency injection framework, which NuGet does not serve.
// A small replacement: instances bound to contract types, [Inject] fields (private and inherited too)
// filled first, then [Inject] methods called with their parameters resolved.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private readonly Dictionary<Type, object> _bindings = new Dictionary<Type, object>();

        public void BindInstance<TContract>(TContract instance)
        {
            // A second binding for the same contract silently replaces the first, whereas Zenject
            // keeps both.
            _bindings[typeof(TContract)] = instance;
        }

        public object Resolve(Type contract)
        {
            if (!_bindings.TryGetValue(contract, out var instance))
            {
                // Zenject throws its own ZenjectException for a missing binding, not
                // InvalidOperationException.
                throw new InvalidOperationException("Zenject: no binding for type " + contract.FullName);
            }

            return instance;
        }

        public void Inject(object target)
        {
            var hierarchy = new List<Type>();
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                hierarchy.Insert(0, type);
            }

            foreach (var field in hierarchy.SelectMany(t => t.GetFields(Members)).Where(f => f.IsDefined(typeof(InjectAttribute))))
            {
                field.SetValue(target, Resolve(field.FieldType));
            }

            foreach (var method in hierarchy.SelectMany(t => t.GetMethods(Members)).Where(m => m.IsDefined(typeof(InjectAttribute))))
            {
                try
                {
                    method.Invoke(target, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        public void InjectGameObject(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>())
            {
                Inject(component);
            }
        }
    }
}
