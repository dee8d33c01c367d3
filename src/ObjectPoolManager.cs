/*
 * Persistent singleton that builds every object pool at startup from prefabs under
 * Resources/Prefab: two round-robin index pools for fragments and numbers, and ObjectPool
 * instances for coins, ten block kinds and the door. Each pool's objects sit under a holder named
 * prefab name + "Pool", and the manager and holders survive scene loads. A second manager destroys
 * itself immediately, so Instance keeps the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour {

    private static ObjectPoolManager instance;

    public static ObjectPoolManager Instance {
        get {
            return instance;
        }
    }

    public ObjectIndexPool<PoolableObject> fragmentPool;
    public ObjectIndexPool<PoolableObject> numberPool;

    public ObjectPool<PoolableObject> coinPool;
    public List<ObjectPool<PoolableObject>> blockPoolList;
    public ObjectPool<PoolableObject> blockDoorPool;

    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else {
            DestroyImmediate(gameObject);
        }
    }

    void Init() {
        blockPoolList = new List<ObjectPool<PoolableObject>>();

        // Counts are the number of objects created up front; the number pool holds 10, so an 11th
        // damage number on screen reuses the oldest.
        fragmentPool = MakeIndexPool(Resources.Load<PoolableObject>("Prefab/fragment_p"), 100);
        numberPool = MakeIndexPool(Resources.Load<PoolableObject>("Prefab/number_p"), 10);

        coinPool = MakePool(Resources.Load<PoolableObject>("Prefab/coin_p"), 200);
        // The order of these adds sets each block pool's position in blockPoolList, starting at 0
        // for block_p.
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/block_p"), 250));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/middle_block_p"), 16));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/big_block_p"), 4));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/black_block_p"), 4));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/gen_block_p"), 6));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/ball_block_p"), 60));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/red_block_p"), 10));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/blue_block_p"), 10));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/superbig_block_p"), 4));
        blockPoolList.Add(MakePool(Resources.Load<PoolableObject>("Prefab/bigblack_block_p"), 4));
        blockDoorPool = MakePool(Resources.Load<PoolableObject>("Prefab/door_p"), 1);
    }

    /// <summary>
    /// Calls Clean on the block and door pools only; the coin, fragment and number pools are left
    /// alone.
    /// </summary>
    public void CleanAllBox() {
        for (int i=0;i< blockPoolList.Count; i++) {
            blockPoolList[i].Clean();
        }
        blockDoorPool.Clean();
    }

    private ObjectIndexPool<PoolableObject> MakeIndexPool(PoolableObject obj, int num) {
        ObjectIndexPool<PoolableObject> pool = null;
        // An existing holder with the same name is reused rather than creating a second one.
        GameObject tPool = GameObject.Find(obj.name + "Pool");
        if (tPool == null) {
            tPool = new GameObject(obj.name + "Pool");
        }

        // pool is declared before the delegate and assigned before Allocate runs it, so each new
        // object's Create receives the finished pool.
        pool = new ObjectIndexPool<PoolableObject>(num, delegate() {
            PoolableObject a = Instantiate(obj);
            a.transform.SetParent(tPool.transform);
            a.Create(pool);
            return a;
        });
        
        pool.Allocate();
        DontDestroyOnLoad(tPool);
        return pool;
    }

    private ObjectPool<PoolableObject> MakePool(PoolableObject obj, int num) {
        ObjectPool<PoolableObject> pool = null;
        GameObject tPool = GameObject.Find(obj.name + "Pool");
        if (tPool == null) {
            tPool = new GameObject(obj.name + "Pool");
        }

        pool = new ObjectPool<PoolableObject>(num, delegate() {
            PoolableObject a = Instantiate(obj);
            a.transform.SetParent(tPool.transform);
            a.Create(pool);
            return a;
        });

        pool.Allocate();
        DontDestroyOnLoad(tPool);
        return pool;
    }
}
