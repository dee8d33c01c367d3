/*
 * Base class for pooled objects: Create records the owning pool of either kind and deactivates the
 * object, and Push returns it to the recorded pool, using the index pool when Pool is null.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour {

    protected ObjectPool<PoolableObject> Pool;
    protected ObjectIndexPool<PoolableObject> indexPool;

    public virtual void Create(ObjectPool<PoolableObject> pool) {
        Pool = pool;
        gameObject.SetActive(false);
    }

    public virtual void Create(ObjectIndexPool<PoolableObject> pool) {
        indexPool = pool;
        gameObject.SetActive(false);
    }

    public virtual void Push() {
        if (Pool == null) {
            indexPool.PushObject(this);
        }
        else {
            Pool.PushObject(this);
        }
    }
}
