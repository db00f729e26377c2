using UnityEngine;

public class TotalSpeedController : MonoBehaviour
{
	public UILabel          speedLabel;
	public UISprite         relativeArrow;
	
	private float           playerSpeed;
	
	void Awake()
	{
		playerSpeed = 360.0f;
	}
	
	void Start()
	{
		speedLabel.text = playerSpeed.ToString();
		SetSpeedState(true);
	}
	
	void Update()
	{

	}
	
	public void AddSpeed(float speed)
	{
		playerSpeed += speed;
		speedLabel.text = playerSpeed.ToString();
	}

	public void SetSpeedState(bool isFaster)
	{
		// Faster turns the arrow 180 degrees and colours it green; slower resets the rotation and
		// colours it red.
		if(isFaster)
		{
			relativeArrow.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));
			relativeArrow.color = Color.green;
		}
		else
		{
			relativeArrow.transform.localRotation = Quaternion.Euler(Vector3.zero);
			relativeArrow.color = Color.red;
		}
	}
}
