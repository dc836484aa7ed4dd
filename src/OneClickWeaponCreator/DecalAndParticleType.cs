/*
 * Tags colliders with a decal kind and a hit-particle kind, which other code reads back through
 * the two static lookups. On Start a tagged object copies its two values onto every collider below
 * it in the hierarchy that has no tag of its own. Tagging one parent therefore covers all of its
 * colliders.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	public class DecalAndParticleType : MonoBehaviour
	{
		public	enum DecalType
		{
			noDecal,
			weapon
		}
		
		public	enum ParticleType
		{
			noParticle,
			wood,
			metal,
			ground,
			blood
		}
		
		public DecalType	decalType;
		public ParticleType	particleType;
		
		private void Start()
		{
			PropagateToAllOfOurChildrens(this.transform, this.decalType, this.particleType);
		}
		
		public static DecalType GetDecalType(Collider c)
		{
			DecalAndParticleType	dapType	=	c.gameObject.GetComponent<DecalAndParticleType>();
			if(dapType)
			{
				return dapType.decalType;
			}
			
			return DecalType.weapon;
		}
		
		public static void PropagateToAllOfOurChildrens(Transform src, DecalType decalType, ParticleType particleType)
		{
			// Objects without a Collider and objects already tagged are skipped, but their
			// children are still visited, so a tag set further down keeps its own values.
			if(src.GetComponent<Collider>() && !src.GetComponent<DecalAndParticleType>())
			{
				DecalAndParticleType	dapType	=	src.gameObject.AddComponent<DecalAndParticleType>();
				dapType.decalType		=	decalType;
				dapType.particleType	=	particleType;
			}
			
			foreach(Transform child in src)
			{
				PropagateToAllOfOurChildrens(child, decalType, particleType);
			}
		}
		
		public static ParticleType GetParticleType(Collider c)
		{
			DecalAndParticleType	dapType	=	c.gameObject.GetComponent<DecalAndParticleType>();
			if(dapType)
			{
				return dapType.particleType;
			}
			
			return ParticleType.metal;
		}
	}

}
