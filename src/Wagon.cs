using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class Wagon : MonoBehaviour {
	public CrashEvent onCrash = new CrashEvent();
	[HideInInspector]
	public TrackPoint fromPoint;
	[HideInInspector]
	public TrackPoint toPoint;
	[HideInInspector]
	public float progress;
	[HideInInspector]
	public Wagon parent;
	[HideInInspector]
	public int? type;
	[HideInInspector]
	public int capacity;
	[Header("Prefab properties, do not edit")]
	public List<GameObject> seats;
	public float length = 3.5f;
	public GameObject meshes;
	public GameObject personPrefab;
	public GameObject coinPrefab;
	public ParticleSystem[] brakeParticles;
	public GameObject explosionObject;
	public GameObject[] brakeLights;
	public Material[] materials;
	public AudioSource motorSound;
	public int collisionThrowouts;
	public Mesh onCollisionMesh;
	public GameObject mesh;
	private float targetCapacityMeterSize;
	private bool? brakeParticlesEnabled;
	private TrackPoint currentToPoint;
	private float currentProgress;
	private Renderer[] meshRenderers;
	private bool crashed;

	[HideInInspector]
	public int passengers;

	[Header("Wagon properties")]
	public Wagon wagon;

	public static Transform crashParent;

	LayerMask interactableLayer;

	[SerializeField]
	private bool usePlayerSkin = true;

	private void Awake() {
		interactableLayer = LayerMask.NameToLayer("Interactable");
	}

	public void setSkin(int index) {
		if (meshes == null) {
			return;
		}
		for (int i = 0; i < meshes.transform.childCount; i++) {
			meshes.transform.GetChild(i).gameObject.SetActive(i == index);
			if (i == index) {
				mesh = meshes.transform.GetChild(i).gameObject;
			}
		}
	}

	public void updateType(int? type) {
		this.type = type;
		if (materials.Length == 0) {
			return;
		}
		Material material = materials[(type ?? -1) + 1];
		if (!getTrain().competitorTrain) {
			if (meshRenderers != null) {
				for (int i = 0; i < meshRenderers.Length; i++) {
					if (meshRenderers[i] is MeshRenderer) {
						setTypeMaterial(material, (MeshRenderer)meshRenderers[i]);
					}
					if (meshRenderers[i] is SkinnedMeshRenderer) {
						setTypeMaterial(material, (SkinnedMeshRenderer)meshRenderers[i]);
					}
				}
			}
		}
		for (int i = 0; i < seats.Count; i++) {
			setTypeMaterial(material, seats[i].GetComponent<MeshRenderer>());
		}
	}

	void setTypeMaterial(Material material, MeshRenderer mesh) {
		if (!mesh) {
			return;
		}
		Material[] materials = mesh.sharedMaterials;
		for (int i = 0; i < materials.Length; i++) {
			if (materials[i] == null) {
				Debug.Log("Missing material!", mesh.gameObject);
				continue;
			}
			if (materials[i].name.StartsWith("Variable")) {
				materials[i] = material;
				break;
			}
		}
		mesh.sharedMaterials = materials;
	}

	void setTypeMaterial(Material material, SkinnedMeshRenderer mesh) {
		if (!mesh) {
			return;
		}
		Material[] materials = mesh.sharedMaterials;
		for (int i = 0; i < materials.Length; i++) {
			if (materials[i] == null) {
				Debug.Log("Missing material!", mesh.gameObject);
				continue;
			}
			if (materials[i].name.StartsWith("Variable")) {
				materials[i] = material;
				break;
			}
		}
		mesh.sharedMaterials = materials;
	}

	public void setTrainType(int type) {
		updateType(type);
		if (wagon != null) {
			wagon.setTrainType(type);
		}
	}

	public void Init(TrackPoint to, TrackPoint from, float progress) {
		setBrakeLights(false);
		if (usePlayerSkin) {
			setSkin(Preferences.skin);
		}
		if (mesh.GetComponent<Renderer>()) {
			meshRenderers = new Renderer[] { mesh.GetComponent<Renderer>() };
		}
		else {
			meshRenderers = mesh.GetComponentsInChildren<Renderer>();
		}
		this.updateType(null);
		toPoint = to;
		fromPoint = from;
		progress -= length;
		this.progress = progress;
		capacity = seats.Count;
		updateCapacityMeter();
		if (wagon != null) {
			wagon.parent = this;
			wagon.Init(to, from, progress);
		}
	}

	public virtual void LateUpdate() {
		updatePosition();
	}

	public void move(float length) {
		if (fromPoint == null || toPoint == null) {
			return;
		}
		progress += length;
		while (true) {
			if (fromPoint == null || toPoint == null) {
				return;
			}
			float distance = Vector3.Distance(fromPoint.position, toPoint.position);
			if (progress >= distance) {
				progress -= distance;
				moveToNextPoint();
			}
			else if (progress < 0) {
				moveToPreviousPoint();
			}
			else {
				break;
			}
		}
		if (wagon != null) {
			wagon.move(length);
		}
	}

	public virtual void moveToNextPoint() {
		TrackPoint from = toPoint;
		toPoint = toPoint.nextPoint(fromPoint);
		if (toPoint == null) {
			Debug.Log("END OF RAIL OHNOES!!");
			getTrain().crash();
			return;
		}
		fromPoint = from;
		locationPointUpdated();
	}

	public virtual void moveToPreviousPoint() {
		TrackPoint oldFrom = fromPoint;
		fromPoint = fromPoint.nextPoint(toPoint);
		toPoint = oldFrom;
		if (fromPoint == null || toPoint == null) {
			Debug.Log("WAGON '" + name + "' ISN'T CONNECTED!!");
			crash();
			return;
		}
		float distance = Vector3.Distance(fromPoint.position, toPoint.position);
		progress += distance;
		locationPointUpdated();
	}

	public void updateCapacityMeter() {
		for (int i = 0; i < seats.Count; i++) {
			seats[i].GetComponent<Renderer>().enabled = passengers > i;
		}
	}

	public void updatePosition() {
		if (toPoint == null || fromPoint == null) {
			return;
		}
		if (toPoint == currentToPoint && progress == currentProgress) {
			return;
		}
		currentToPoint = toPoint;
		currentProgress = progress;
		Vector3? point = progressTo(toPoint, fromPoint, progress);
		if (point == null) {
			return;
		}
		
		transform.position = (Vector3)point;
		Vector3? nextPoint = progressTo(toPoint, fromPoint, progress + length);
		if (nextPoint == null) {
			return;
		}
		float currentRotation = transform.eulerAngles.z;
		transform.rotation = Quaternion.LookRotation(((Vector3)nextPoint) - transform.position);
		Vector3 euler = transform.eulerAngles;
		euler.z = currentRotation;
		transform.eulerAngles = euler;
	}

	protected virtual void locationPointUpdated() {
	}

	static Vector3? progressTo(TrackPoint to, TrackPoint from, float progress) {
		float distance = Vector3.Distance(from.position, to.position);
		if (progress > distance) {
			TrackPoint nextPoint = to.nextPoint(from);
			if (nextPoint == null) {
				return null;
			}
			return progressTo(nextPoint, to, progress - distance);
		}
		else if (progress < 0) {
			TrackPoint previousPoint = from.nextPoint(to);
			if (previousPoint == null) {
				return null;
			}
			float previousDistance = Vector3.Distance(from.position, previousPoint.position);
			return progressTo(from, previousPoint, progress + previousDistance);
		}
		else {
			return pointBetween(from.position, to.position, progress);
		}
	}

	static Vector3 pointBetween(Vector3 point1, Vector3 point2, float progress) {
		return (point2 - point1) * (progress / Vector3.Distance(point1, point2)) + point1;
	}

	void OnDrawGizmos() {
		if (fromPoint) {
			Gizmos.color = Color.black;
			Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0), fromPoint.position + new Vector3(0, 0.2f, 0));
		}
		if (toPoint) {
			Gizmos.color = Color.white;
			Gizmos.DrawLine(transform.position + new Vector3(0, 0.2f, 0), toPoint.position + new Vector3(0, 0.2f, 0));
		}
	}

	public Train getTrain() {
		if (parent == null) {
			if (this is Train) {
				return (Train)this;
			}
			return null;
		}
		return parent.getTrain();
	}

	public virtual void OnTriggerEnter(Collider other) {
		int layer = other.gameObject.layer;
		if (layer == interactableLayer) {
			return;
		}
		Wagon otherWagon = other.gameObject.GetComponent<Wagon>();
		if (otherWagon == null) {
			return;
		}
		Train train = getTrain();
		if (train == null) {
			return;
		}
		Train otherTrain = otherWagon.getTrain();
		if (otherTrain == null) {
			return;
		}
		if (train == otherTrain) {
			return;
		}
		getTrain().stopped = true;
		otherWagon.getTrain().stopped = true;
		GameObject root = new GameObject();
		root.transform.position = transform.position;
		root.transform.SetParent(crashParent ?? transform.parent, true);
		getTrain().crash();
	}

	void spitOutPassenger(int type) {
		GameObject passenger = Instantiate(personPrefab, transform.parent);
		passenger.GetComponent<Person>().setType(type);
		passenger.transform.parent = mesh.transform;
		passenger.transform.localPosition = Vector3.zero;
		passenger.transform.Rotate((UnityEngine.Random.value - 0.5f) * 180, (UnityEngine.Random.value - 0.5f) * 180, (UnityEngine.Random.value - 0.5f) * 180);
		passenger.GetComponent<BoxCollider>().enabled = true;
		passenger.AddComponent<Rigidbody>();
		passenger.GetComponent<Rigidbody>().AddForce((transform.up * 200));
		passenger.transform.SetParent(crashParent ?? passenger.transform.root, true);
	}

	void spitOutThrowout() {
		GameObject personModel = GameObject.Instantiate(personPrefab, transform.parent);
		personModel.transform.parent = mesh.transform;
		personModel.transform.localPosition = Vector3.zero;
		personModel.transform.Rotate((UnityEngine.Random.value - 0.5f) * 180, (UnityEngine.Random.value - 0.5f) * 180, (UnityEngine.Random.value - 0.5f) * 180);
		personModel.GetComponent<Collider>().enabled = true;
		personModel.AddComponent<Rigidbody>();
		personModel.GetComponent<Rigidbody>().AddForce((transform.up * 100));
		personModel.transform.SetParent(crashParent ?? personModel.transform.root, true);
	}

	public GameObject crash() {
		if (crashed) {
			return null;
		}
		GameObject root = new GameObject();
		root.transform.SetParent(transform.parent);
		root.transform.position = transform.position;
		onCrash.Invoke(root.transform);
		crashed = true;
		if (this is Train && !(this is Car)) {
			if (explosionObject != null) {
				GameObject explosion = Instantiate(explosionObject, transform.parent);
				explosion.transform.position = transform.position;
			}
		}
		if (personPrefab != null) {
			if (type != null) {
				for (int i = 0; i < passengers; i++) {
					spitOutPassenger((int)type);
				}
			}
		}
		if (personPrefab != null) {
			for (int i = 0; i < collisionThrowouts; i++) {
				spitOutThrowout();
			}
		}
		GameObject crashedMesh = mesh;
		if (onCollisionMesh != null) {
			crashedMesh.GetComponent<MeshFilter>().sharedMesh = onCollisionMesh;
		}
		crashedMesh.transform.SetParent(crashParent ?? transform.parent, true);
		crashedMesh.AddComponent<Rigidbody>();
		crashedMesh.GetComponent<BoxCollider>().enabled = true;
		crashedMesh.GetComponent<Rigidbody>().mass = (this is Car ? 0.1f : 1f);
		crashedMesh.GetComponent<Rigidbody>().AddForce(transform.up * 100 * UnityEngine.Random.Range(0.5f, 2f));
		crashedMesh.GetComponent<Rigidbody>().AddForce(transform.forward * 100 * UnityEngine.Random.Range(0.5f, 2f));
		crashedMesh.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.rotation.eulerAngles * 0.1f);
		if (wagon != null) {
			wagon.crash();
		}
		Destroy(this.gameObject);
		return crashedMesh;
	}

	public void setBrakeParticles(bool enabled) {
		if (brakeParticlesEnabled != null && enabled == brakeParticlesEnabled) {
			return;
		}
		brakeParticlesEnabled = enabled;
		foreach (ParticleSystem particles in brakeParticles) {
			if (enabled) {
				particles.gameObject.SetActive(true);
			}
			else {
				Dispatch.after(this, 0.5f, () => { if (brakeParticlesEnabled == false) particles.gameObject.SetActive(false); });
			}
			particles.enableEmission = enabled;
		}
		if (wagon) {
			wagon.setBrakeParticles(enabled);
		}
	}

	public void setBrakeLights(bool on) {
		foreach (GameObject brakelight in brakeLights) {
			brakelight.SetActive(on);
		}
		if (wagon != null) {
			wagon.setBrakeLights(on);
		}
	}
}
