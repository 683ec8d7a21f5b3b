// Placeholder prefabs with blank art and the structure the game's code looks for.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using static Player.Kit;

namespace Player
{
	static class Prefabs
	{
		public const int Zones = 3;           // zones the difficulties name
		public const int ChunksPerZone = 15;  // ChunkPool has 15 slots a zone
		public const int ZoneLength = 1500;   // distance between zone gates

		/// <summary>A prefab root (EngineLoop.NewPrefab): prefabs under it are assets, not scene objects.</summary>
		static GameObject Holder;

		public static GameObject Make(string name)
		{
			return Go(name, Holder);
		}

		public static GameObject MakeUi(string name)
		{
			return Ui(name, Holder);
		}

		public static GameObject StartChunk, ReviveChunk, TutorialChunk;
		public static List<GameObject> Gates = new List<GameObject>();
		public static GameObject GemMesh, GemMirrorMesh, GemParticles, ScoreIndicator;

		public static void Build()
		{
			Holder = EngineLoop.NewPrefab("Prefabs");
			Gates.Clear();

			GemMesh = Make("GemMesh");
			Box("Mesh", GemMesh, Vector3.zero, Vector3.one, "currencyRim");
			GemMirrorMesh = Make("GemMirrorMesh");
			Box("Mesh", GemMirrorMesh, Vector3.zero, Vector3.one, "currencyRim");
			GemParticles = Make("GemParticles");
			GemParticles.AddComponent<ParticleSystem>();

			for (int z = 1; z <= Zones; z++)
			{
				for (int n = 1; n <= ChunksPerZone; n++)
				{
					string name = "Chunk_" + z + "_" + n.ToString("D2");
					GameObject chunk = Chunk(name, 150 + 20 * (n % 5), 3, n % 2 == 0 ? -4f : 4f);
					Resources.Register("LevelChunks/" + name, chunk);
				}
				if (z > 1) Gates.Add(Chunk("Transition_" + z, 40, 0, 0, true));
			}
			StartChunk = Chunk("StartChunk", 200, 0, 0);
			StartChunk.tag = "StartingChunk";
			ReviveChunk = Chunk("ReviveChunk", 100, 0, 0);
			ReviveChunk.tag = "ReviveChunk";
			TutorialChunk = Chunk("TutorialChunk", 400, 3, 4f);
			TutorialChunk.tag = "TutorialChunk";

			ScoreIndicator = Make("ScoreIndicator");
			ScoreIndicatorController sic = ScoreIndicator.AddComponent<ScoreIndicatorController>();
			GameObject gateMesh = Box("Gate", ScoreIndicator, Vector3.zero, new Vector3(20, 0.1f, 0.1f), "ScoreIndicatorParticle");
			sic.particles = Go("Particles", ScoreIndicator).AddComponent<ParticleSystem>();
			sic.turnOffOnCollision = gateMesh;
			Trigger(ScoreIndicator, new Vector3(40, 40, 1));
		}

		/// <summary>
		/// A track piece: a floor that gives the length (pivot at the +z end, the piece runs to -z),
		/// gems tagged "Currency", an obstacle off the centre line, and the mirror copy as last child.
		/// </summary>
		static GameObject Chunk(string name, float length, int gems, float obstacleX, bool gate = false)
		{
			GameObject chunk = Make(name);
			Box("Floor", chunk, new Vector3(0, -0.5f, -length / 2), new Vector3(24, 1, length), "floor");
			for (int g = 0; g < gems; g++)
			{
				GameObject gem = Go("Currency", chunk);
				gem.tag = "Currency";
				gem.transform.localPosition = new Vector3(0, 1.5f, -length * (g + 1) / (gems + 1));
				gem.AddComponent<DOTweenAnimation>();
				Trigger(gem, new Vector3(2, 2, 2));
				gem.AddComponent<Currency>();
			}
			if (obstacleX != 0)
			{
				GameObject obstacle = Box("Obstacle", chunk, new Vector3(obstacleX, 1.5f, -length / 2), new Vector3(6, 3, 20), "obstacle");
				obstacle.AddComponent<BoxCollider>();
				obstacle.AddComponent<AudioSource>();
				obstacle.AddComponent<SoundController>();
				if (name == "Chunk_1_02")
				{
					// Passing beside this obstacle plays its sound; a trigger ahead of it replays its animation.
					obstacle.AddComponent<PlayAudioOnTrigger>().bounds = new Bounds(Vector3.zero, new Vector3(16, 6, 24));
					Tween(obstacle, "move").autoKill = false;
					GameObject mover = Go("Mover", chunk);
					mover.transform.localPosition = new Vector3(0, 1.5f, 40 - length / 2);
					Trigger(mover, new Vector3(40, 40, 1));
					mover.AddComponent<MultipleObjectsMover>().objectsToTrigger = new[] { obstacle.transform };
				}
			}
			if (gate)
			{
				GameObject changer = Go("ColorChanger", chunk);
				changer.transform.localPosition = new Vector3(0, 1.5f, -length / 2);
				Trigger(changer, new Vector3(40, 40, 1));
				changer.AddComponent<ChangeColor>();
			}

			// The mirror walks the chunk's children by index, so it holds copies in the same order.
			GameObject mirror = Go("Mirror", chunk);
			mirror.transform.localPosition = new Vector3(0, -2, 0);
			mirror.transform.localScale = new Vector3(1, -1, 1);
			for (int i = 0; i < chunk.transform.childCount - 1; i++)
			{
				Transform src = chunk.transform.GetChild(i);
				GameObject copy = Go(src.name, mirror);
				copy.transform.localPosition = src.localPosition;
				copy.transform.localScale = src.localScale;
				if (src.GetComponent<Currency>() != null)
				{
					copy.tag = "Currency";
					Go("Mesh", copy);
					copy.AddComponent<Currency>();
				}
			}
			mirror.AddComponent<MirrorController>();
			return chunk;
		}

		/// <summary>A ship: CharacterData, a body whose materials carry the ship colour names, a trail slot.</summary>
		public static GameObject Ship(string name, string description, bool unlocked, bool like = false, bool follow = false, bool premium = false)
		{
			GameObject ship = Make(name);
			CharacterData data = ship.AddComponent<CharacterData>();
			data.name = name;
			data.description = description;
			data.bUnlocked = unlocked;
			data.likeToUnlock = like;
			data.followToUnlock = follow;
			data.premiumUnlock = premium;
			GameObject body = Box("Body", ship, Vector3.zero, new Vector3(1, 0.4f, 2), "playerBase");
			body.GetComponent<MeshRenderer>().sharedMaterials = new Material[] { Mat("playerBase"), Mat("playerColor1") };
			GameObject trailSlot = Go("TrailPosition", ship);
			trailSlot.transform.localPosition = new Vector3(0, 0, 1);
			data.trails = new List<CharacterDataTrails> { new CharacterDataTrails { position = trailSlot, containsTrailRenderer = true } };
			return ship;
		}

		public static GameObject Trail(string name, Color color)
		{
			GameObject trail = Make(name);
			trail.AddComponent<TrailRenderer>().sharedMaterials = new[] { Mat(name) };
			trail.AddComponent<ExhaustColor>().exhaustColor = color;
			return trail;
		}

		/// <summary>A full-screen UI prefab with its controller.</summary>
		public static T Screen<T>(string name) where T : Component
		{
			return MakeUi(name).AddComponent<T>();
		}

		/// <summary>A DOTweenAnimation with an id and a duration, as the tween component holds them.</summary>
		public static DOTweenAnimation Tween(GameObject go, string id, float duration = 0.5f)
		{
			DOTweenAnimation a = go.AddComponent<DOTweenAnimation>();
			a.id = id;
			a.duration = duration;
			return a;
		}
	}
}
