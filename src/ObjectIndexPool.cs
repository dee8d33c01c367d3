/*
 * Fixed-size round-robin pool: Allocate creates allocateCount objects through the initializer, and
 * PopObject hands them out in turn and activates each, wrapping to the first after the last even
 * if that one is still shown. With 10 objects the 11th pop reuses object 0. PushObject only
 * deactivates, and Allocate must run before the first pop.
 */
using System.Collections.Generic;

public class ObjectIndexPool<T> where T : PoolableObject {
    
    private int allocateCount;
    private Initializer initializer;

    public delegate T Initializer();

    private List<T> list;

    public ObjectIndexPool(int ac, Initializer fn){
        allocateCount = ac;
        initializer = fn;
        list = new List<T>();
    }

    public void Allocate() {
        for (int i = 0; i < allocateCount; i++) {
            list.Add(initializer());
        }
    }
    private int currentUseIndex=0;
    public T PopObject() {
        if (currentUseIndex >= list.Count) {
            currentUseIndex = 0;
        }
        T obj = list[currentUseIndex++];
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void PushObject(T obj) {
        obj.gameObject.SetActive(false);
    }

    public int GetCount() {
        return list.Count;
    }
}
