using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects objects on groundLayer within 4 units of the parent and exposes them through
/// GetAOEList.
/// </summary>
public class AOEStack: MonoBehaviour {
    List<GameObject> _AOEList;
    Collider[] aoeCollisions;   // массив объектов полученных 
                                   // при сканировании сферой
    public LayerMask groundLayer;  // слой того, с чем сталкиваемся

    public Transform groundCheck;  // объект, относительно которого проверяем сталкивается чтото сним
    float aoeRadius = 4f;  // радиус сталкивания

    public List<GameObject> GetAOEList()
    {
        // Null when the latest scan found nothing, so callers must check before use.
        return _AOEList;
    }
    void Start(){
        // Overrides any inspector value: the scan always centres on the parent, so this object
        // needs one.
        groundCheck = gameObject.transform.parent.transform;
    }
	void Update () {
        StartCoroutine(TimeAOETarget());
    }
    IEnumerator TimeAOETarget()
    { 
        _AOEList = new List<GameObject>();
        // Получить все столкновения в заданном радиусе вокруг groundCheck
        // вернет столкновения с объектами с определенным слоем здесь GroundLayer
        aoeCollisions = Physics.OverlapSphere(groundCheck.position, aoeRadius, groundLayer);

        if (aoeCollisions.Length > 0)
        {
            for (int ci = 0; ci < aoeCollisions.Length; ci++)
            {
                _AOEList.Add(aoeCollisions[ci].gameObject);
            }
        }
        else { _AOEList = null; }
        yield return new WaitForSeconds(0.5f);
    }
} 
