/*
 * Ships collected items one at a time: Collect sets an item floating and queues it, and Update
 * starts a coroutine whenever none is running and the queue is not empty. The coroutine flies the
 * item to the sphere target, waits, runs the belt outside fever mode, then destroys the item,
 * publishes its Collection to subscribers and invokes its collected callback. The isPlaying flag
 * is what keeps two items from shipping at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class CollectionCollector : MonoBehaviour
{
    [SerializeField]
    private Belt belt;

    [SerializeField]
    private GameObject spherePrefab;

    [SerializeField]
    private Transform sphereTarget;

    bool isPlaying;

    Subject<Collection> shippedSubject = new Subject<Collection>();

    public IObservable<Collection> OnShippedCollectionObservable
    {
        get
        {
            return shippedSubject.AsObservable();
        }
    }

    Queue<CollectionObject> queue = new Queue<CollectionObject>();

    public void Collect(CollectionObject collectionObject)
    {
        collectionObject.GetComponent<Floating>().StartFloating();
        queue.Enqueue(collectionObject);
    }

    /// <summary>
    /// Items already queued or shipping are dropped without their callbacks, so their spots are
    /// never told they were collected.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        isPlaying = false;
        queue.Clear();
    }

    void Update()
    {
        // isPlaying is set on the coroutine's first step, which runs inside StartCoroutine before
        // it returns, so a second coroutine cannot start in the same frame.
        if (isPlaying == false && queue.Any())
        {
            StartCoroutine(PlayCoroutine());
        }
    }

    IEnumerator PlayCoroutine()
    {
        isPlaying = true;

        var collectionObject = queue.Dequeue();
        var collection = collectionObject.Collection;
        var callback = collectionObject.CollectedCallback;

        collectionObject.GetComponent<Floating>().StopFloating();

        iTween.MoveTo(
            collectionObject.gameObject,
            iTween.Hash(
                "time", 0.14f,
                "position", sphereTarget
                )
            );
        iTween.ScaleTo(
            collectionObject.gameObject,
            iTween.Hash(
                "time", 0.14f,
                "scale", 0.2f * Vector3.one
                )
            );

        var isFeverMode = FindObjectOfType<AbstractGameManager>().IsFeverMode;
        // Time per item: 0.15 s in fever mode, or 0.2 s plus the 0.7 s belt wait below (0.9 s)
        // otherwise.
        yield return new WaitForSeconds(isFeverMode ? 0.15f : 0.2f);

        var seManager = FindObjectOfType<SeManager>();
        seManager.PlayCollectSound0();
        collectionObject.transform.localScale = Vector3.zero;
        if (isFeverMode == false)
        {
            seManager.PlayBeltConveyorSound();
            belt.Move();
            yield return new WaitForSeconds(0.7f);
        }

        // Publishing comes before the callback, and the callback is what lets the spot start
        // regrowing.
        Destroy(collectionObject.gameObject);
        shippedSubject.OnNext(collection);
        callback();
        isPlaying = false;
    }

}
