using System.Collections.Generic;

/// <summary>
/// Growable free-list pool. PopObject hands out a free object, making a new one when none is left,
/// and PushObject hides the object and returns it to the free list.
/// </summary>
public class ObjectPool<T> where T : PoolableObject {

    private int allocateCount;
    private Initializer initializer;

    public delegate T Initializer();

    private Stack<T> freeList;
    private List<T> usedList;

    public ObjectPool(int ac, Initializer fn){
        allocateCount = ac;
        initializer = fn;
        freeList = new Stack<T>();
        usedList = new List<T>();
    }

    public void Allocate() {
        for (int i = 0; i < allocateCount; i++) {
            freeList.Push(initializer());
        }
    }

    public T PopObject() {
        T obj = freeList.Count > 0 ? freeList.Pop() : initializer();
        usedList.Add(obj);
        obj.gameObject.SetActive(true);
        return obj;
    }

    /// <summary>
    /// A second push of the same object is ignored, so it is never handed out twice.
    /// </summary>
    public void PushObject(T obj) {
        if (!usedList.Remove(obj)) {
            return;
        }
        obj.gameObject.SetActive(false);
        freeList.Push(obj);
    }

    /// <summary>
    /// Returns every object handed out.
    /// </summary>
    public void Clean() {
        for (int i = usedList.Count - 1; i >= 0; i--) {
            PushObject(usedList[i]);
        }
    }
}
