using System;
using System.Collections;
using System.Collections.Generic;

namespace Smart2DGameFramework.Logic
{
    /// <summary>
    /// A list of entities that updates them together. Enumerating goes over a copy, so entities
    /// may be added or removed meanwhile.
    /// </summary>
    public class ComponentManager<T> : IEnumerable<T> where T : GameEnity
    {
        private readonly List<T> _components = new List<T>();

        public void Add(T component) { _components.Add(component); }
        public bool Remove(T component) { return _components.Remove(component); }
        public List<T> FindAll(Predicate<T> match) { return _components.FindAll(match); }

        public void UpdateComponents()
        {
            foreach (T component in this) component.OnUpdate();
        }

        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)_components.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
