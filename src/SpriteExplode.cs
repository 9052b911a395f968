/*
 * Once activated, eases its object's scale toward endScaleFactor times the scale it had at Start.
 * It destroys the object when the x scale is within 0.1 of the target or after lifetime seconds.
 */
using UnityEngine;

public class SpriteExplode : MonoBehaviour {

	public float endScaleFactor;
	public float ScaleSpeed;
	public float lifetime;

	public bool isActive = false;
	Vector3 scaleTarget;
	// Use this for initialization
	void Start () {
		scaleTarget = transform.localScale * endScaleFactor;
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive)
		{
			transform.localScale = Vector3.Lerp(transform.localScale,scaleTarget,ScaleSpeed*Time.deltaTime);
		}
		
		if(isActive && (transform.localScale.x - scaleTarget.x) * (transform.localScale.x - scaleTarget.x) < 0.01f )
		{
			transform.localScale = scaleTarget;
			Destroy(gameObject);
		}
	}
	
	public void Activate()
	{
		isActive = true;
		Destroy(gameObject,lifetime);
	}
}
