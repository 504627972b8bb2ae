using System.Collections.Generic;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// A store of named items: changes are held until SaveChanges writes them or DiscardChanges
    /// drops them.
    /// </summary>
    public interface IRepository<T>
    {
        bool IsDirty { get; }

        IEnumerable<T> GetAll();

        T GetByName(string name);

        bool Add(T item);

        bool AddOrUpdate(T item);

        bool Update(T item);

        bool Remove(T item);

        bool SaveChanges();

        void DiscardChanges();
    }
}
