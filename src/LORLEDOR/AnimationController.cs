/*
 * Drives a character's Animator from gameplay calls and swaps the body sprites' materials for
 * flicker, armor and normal looks. The SetAnimation overloads split into a facing step, which
 * turns a vector or CurrentDir into the float "Direction" parameter, and an action step, which
 * maps an AnimationType to a trigger, a bool or the integer "ActionStatus". IsAnimationType reads
 * those same parameters back. The material methods collect the body's child SpriteRenderers again
 * on each call, and SetDefaultMaterial needs Start to have captured the default material first.
 * Static helpers convert between facing vectors and CurrentDir values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
	public class AnimationController : MonoBehaviour
	{
		// Animator
		[SerializeField]
		private Animator m_animator;
		// 身体游戏物体
		[SerializeField]
		private GameObject m_body;
		// 身体SpriteRenderer列表
		private List<SpriteRenderer> m_bodySpriteRenderersList;
		// 闪烁着色器
		[SerializeField]
		private Shader colorFlicherShader;
		// 闪烁材质
		[SerializeField]
		private Material flicherMaterial;
		// 护盾材质
		[SerializeField]
		private Material superArmorMaterial;
		// 立刻攻击状态
		private Material chargeFlicherMaterial;

		// 材质
		private Material m_material;
		// 默认材质
		private Material m_defaultMaterial;
		// 是否被攻击
		private bool m_isHurting;
		// 当前手臂组件状态
		private AnimationType m_currentArmType;
		// 当前身体组件状态
		private AnimationType m_currentBodyType;
		// 当前武器组件状态
		private AnimationType m_currentWeaponType;

		/// <summary>
		/// Speed is the animator speed DelayAttackAnimation sets, and DelayTime is how long, in
		/// scaled seconds, that speed holds before it goes back to 1.
		/// </summary>
		public float Speed = 0.2f;
		public float DelayTime = 0.1f;

		[SerializeField]
		private float m_attackSpeed = 1f;

		private void Start()
		{
			// Reading material gives the first body renderer its own material instance;
			// SetDefaultMaterial later puts this one instance on every body renderer, weapon
			// sprites included.
			m_defaultMaterial = m_body.GetComponentInChildren<SpriteRenderer>().material;
		}

		public Animator GetAnimator()
		{
			return m_animator;
		}

		public void BreakAnimation()
		{
			// Nothing in this class sets BreakAttack back to false.
			m_animator.SetBool("BreakAttack",true);
		}

		// 设置动画[只有动画参数]
		public void SetAnimation(Vector2 _direction)
		{
			SetDirectionAnimation(_direction);
		}

		// 设置动画[动画类型，动作类型]
		public void SetAnimation(AnimationType _animationType, int _actionType = 0)
		{
			SetActionStatusAnimation(_animationType, _actionType);
		}

		// 设置动画[动画类型，面朝方向器，动作类型]
		public void SetAnimation(AnimationType _animationType, Vector2 _direction, int _actionType = 0)
		{

			SetDirectionAnimation(_direction);
			SetActionStatusAnimation(_animationType, _actionType);
		}

		// 设置动画[动画的类型，面朝方向，动作类型]，这个是直接设置_direction
		public void SetAnimation(AnimationType _animationType, CurrentDir _direction, int _actionType = 0)
		{
			SetDirectionAnimation(_direction);
			SetActionStatusAnimation(_animationType, _actionType);
		}

		// 获取Director
		public CurrentDir GetAnimationDirection()
		{
			// Direction is stored as a float parameter, so the cast truncates whatever the
			// animator holds; both setters in this class write whole numbers.
			return (CurrentDir)m_animator.GetFloat("Direction");
		}

		// 判断是否为某个动画状态
		public bool IsAnimationType(AnimationType _animationType)
		{
			// Attack, IsShooting and Dodge count as active while either the state bool or the
			// pending trigger of that name is set, and IsShooting also accepts the "Attack"
			// trigger. Idle and Move compare ActionStatus with 0 and 1, the integer the fallback
			// branch of SetActionStatusAnimation writes from the enum value. Types without a
			// branch return false.
			if (_animationType == AnimationType.Attack)
			{
				return (m_animator.GetBool("IsAttacking") || m_animator.GetBool("Attack"));
			}
			else if (_animationType == AnimationType.IsShooting)
			{
				return (m_animator.GetBool("IsShooting") || m_animator.GetBool("Attack"));
			}
			else if (_animationType == AnimationType.Idle)
			{
				return m_animator.GetInteger("ActionStatus") == 0;
			}
			else if (_animationType == AnimationType.Move)
			{
				return m_animator.GetInteger("ActionStatus") == 1;
			}
			else if (_animationType == AnimationType.Dodge)
			{
				return (m_animator.GetBool("IsDodging") || m_animator.GetBool("Dodge"));
			}
			else if (_animationType == AnimationType.AttackDelay)
			{
				return m_animator.GetBool("IsAttackDelaying");
			}
			return false;
		}

		// 设置闪烁材质
		public void SetFlicherMaterial()
		{
			// 检测到有闪烁材质
			if (null != flicherMaterial)
			{
				// 获取身体上的每个SpriteRenderer组件
				m_bodySpriteRenderersList = m_body.GetComponentsInChildren<SpriteRenderer>().ToList();
				// 遍历身体上的SpriteRenderer组件列表
				foreach (SpriteRenderer tmpSpriRender in m_bodySpriteRenderersList)
				{
					// 如果是武器精灵就不改材质
					if (tmpSpriRender.transform.GetComponent<WeaponSpriteSetting>())
					{
						continue;
					}
					tmpSpriRender.material = flicherMaterial;
				}
			}
			else
			{
				Debug.LogError("lose flicher material");
			}
		}

		// 设置护盾材质
		public void SetSuperArmorMaterial()
		{
			// 检测到有护盾材质
			if (null != superArmorMaterial)
			{
				// 获取身体上的每个SpriteRenderer组件
				m_bodySpriteRenderersList = m_body.GetComponentsInChildren<SpriteRenderer>().ToList();
				// 遍历身体上的SpriteRenderer组件列表
				foreach (SpriteRenderer tmpSpriRender in m_bodySpriteRenderersList)
				{
					// 如果是武器精灵就不改材质
					if (tmpSpriRender.transform.GetComponent<WeaponSpriteSetting>())
					{
						continue;
					}
					tmpSpriRender.material = superArmorMaterial;
				}
			}
			else
			{
				Debug.LogError("lose super armor material");
			}
		}

		// 设置默认材质
		public void SetDefaultMaterial()
		{
			// 获取身体上的每个SpriteRenderer组件
			m_bodySpriteRenderersList = m_body.GetComponentsInChildren<SpriteRenderer>().ToList();
			// 遍历身体上的SpriteRenderer组件列表
			foreach (SpriteRenderer tmpSpriRender in m_bodySpriteRenderersList)
			{
				// 不为空
				if (tmpSpriRender)
				{
					// Unlike the flicker and armor methods, this also resets weapon sprites, to
					// the material taken in Start.
					tmpSpriRender.material = m_defaultMaterial;
				}
			}
		}

		// 设置动画速度
		public void SetAnimationSpeed(AnimationType _animationType, float _speed)
		{
			// Sets one speed for the whole animator, whatever animation type is passed.
			m_animator.speed = _speed;
		}

		// 硬直攻击动画，因为硬直攻击不走GDD
		// 高级攻击出现的硬直攻击相关
		public void DelayAttackAnimation()
		{
			// With the defaults, speed drops to 0.2 for 0.1 scaled seconds, then
			// ResetAttackAnimationSpeed sets it to 1, not to a speed set earlier through
			// SetAnimationSpeed. A second call before the wait ends starts another coroutine, and
			// the first one to finish restores 1.
			m_animator.speed = Speed;
			StartCoroutine(ResetAttackAnimationSpeed(DelayTime));
		}

		// 设置攻击动画和硬直动画的速度，用在武器身上
		public void SetAttackAnimationSpeed(float _attackSpeed, float _delaySpeed)
		{
			// Unlike SetAnimationSpeed, this leaves animator.speed alone and only sets two float
			// parameters.
			m_animator.SetFloat("AttackSpeed", _attackSpeed);
			m_animator.SetFloat("AttackDelaySpeed", _delaySpeed);
		}

		// 强制动作
		private void SetInterruptAnimation()
		{
			m_animator.SetTrigger("Interrupt");
		}

		// 设置朝向动画
		private void SetDirectionAnimation(Vector2 _faceDirection)
		{
			// Needs an Obj_Base_NPC on the same object to choose between eight and four facings;
			// in four-direction mode the stored value is always an even index.
			CurrentDir tmpCurrentDir;
			// 8方向
			if (!GetComponent<Obj_Base_NPC>().isFourDirection)
			{
				//传入当前朝向，转换为动画
				tmpCurrentDir = GetAnimEightDirByVector(_faceDirection);
			}
			// 4方向
			else
			{
				//传入当前朝向，转换为动画
				tmpCurrentDir = GetAnimFourDirByVector(_faceDirection);
			}
			m_animator.SetFloat("Direction", (int)tmpCurrentDir);
		}

		// 设置朝向动画
		public void SetDirectionAnimation(CurrentDir _direction)
		{
			m_animator.SetFloat("Direction", (int)_direction);
		}

		// 设置动作状态动画
		private void SetActionStatusAnimation(AnimationType _animationType, int _statusType, bool _statusTypeIsFloat = false)
		{
			// Branches either fire triggers (Attack, Fire, Dodge, Spinning, Jump, Dizzy,
			// SkillFinish) or write integers and bools. Hurt changes no animator parameter; it
			// only sets m_isHurting, and only for objects tagged NPC that are not frozen.
			if (_animationType == AnimationType.Attack)
			{
				// AttackType selects the variant before the trigger fires, and WeaponAttackFinish
				// is cleared so a later AttackFinish call marks this attack as done.
				m_animator.SetInteger("AttackType", _statusType);
				// 攻击触发
				m_animator.SetTrigger("Attack"); // Bool的情况下，如果抽搐攻击，会导致首次判断为IsDodging
				m_animator.SetBool("WeaponAttackFinish", false);
			}
			else if (_animationType == AnimationType.Fire)
			{
				m_animator.SetTrigger("Fire");
			}
			else if (_animationType == AnimationType.Hurt)
			{
				if (!m_isHurting)
				{
					// 被攻击的话
					if (gameObject.CompareTag("NPC") && !GetComponent<Obj_Base_NPC>().m_isFreeze)
					{
						m_isHurting = true;
						Material hurtMaterial = new Material(colorFlicherShader);
					}
				}
			}
			else if (_animationType == AnimationType.Die)
			{
				// 0：玩家 1：怪物
				m_animator.SetFloat("DieType", _statusType);
				m_animator.SetBool("Die", true);
				m_currentArmType = AnimationType.Die;
			}
			else if (_animationType == AnimationType.Dodge)
			{
				m_animator.SetTrigger("Dodge");
				m_currentArmType = AnimationType.Dodge;
			}
			else if (_animationType == AnimationType.BeforeSkill)
			{
				m_animator.SetInteger("SkillType", _statusType);
				m_animator.SetInteger("ActionStatus", (int)_animationType);
			}
			else if (_animationType == AnimationType.AfterSkill)
			{
				m_animator.SetTrigger("SkillFinish");
				// AfterSkill writes -1, which neither the Idle nor the Move check in
				// IsAnimationType matches.
				m_animator.SetInteger("ActionStatus", -1);
			}
			else if (_animationType == AnimationType.Spinning)
			{
				m_animator.SetTrigger("Spinning");
			}
			else if (_animationType == AnimationType.Jump)
			{
				Debug.Log((int)_animationType + string.Empty);
				m_animator.SetTrigger("Jump");
				m_animator.SetInteger("ActionStatus", (int)_animationType);
			}
			else if (_animationType == AnimationType.Charge)
			{
				m_animator.SetInteger("ChargeType", _statusType);
				m_animator.SetInteger("ActionStatus", (int)_animationType);
			}
			else if (_animationType == AnimationType.Dizzy)
			{
				m_animator.SetTrigger("Dizzy");
			}
			else if (_animationType == AnimationType.Active)
			{
				m_animator.SetInteger("ActionStatus", (int)_animationType);
			}
			else if (_animationType == AnimationType.AttackFinish)
			{
				m_animator.SetBool("WeaponAttackFinish", true);
			}
			else
			{
				// Any type without its own branch lands here; clearing Die means every plain
				// status change also ends the death state.
				m_animator.SetBool("Die", false);
				m_animator.SetInteger("ActionStatus", (int)_animationType);
				m_currentArmType = _animationType;
			}
		}

		// 恢复受伤材质
		private IEnumerator ResetHurtMaterial(Material _material, float _second)
		{
			yield return new WaitForSeconds(Time.timeScale * _second);
			// 恢复Hurt状态
			m_isHurting = false;
			// 遍历身体上的SpriteRenderer组件列表
			foreach (SpriteRenderer tmpSpriRender in m_bodySpriteRenderersList)
			{
				// 不为空
				if (tmpSpriRender)
				{
					tmpSpriRender.material = _material;
				}
			}
		}

		// 恢复攻击动画速度
		private IEnumerator ResetAttackAnimationSpeed(float _second)
		{
			// WaitForSeconds counts scaled time, so a lower Time.timeScale stretches the slowed
			// part.
			yield return new WaitForSeconds(_second);
			m_animator.speed = 1;
		}

		public static CurrentDir GetAnimEightDirByVector(Vector2 vDir)
		{
			// The angle runs counterclockwise from straight down: the cross product's z equals
			// vDir.x, so vectors with x >= 0 keep Vector2.Angle (0 to 180) and the rest get 360
			// minus it. Example: (1, 0) gives 90 and index 2, (0, 1) gives 180 and index 4, (-1,
			// 0) gives 270 and index 6.
			float angle = Vector3.Cross(-Vector2.up, vDir).z >= 0 ? Vector2.Angle(-Vector2.up, vDir) : 360 - Vector2.Angle(-Vector2.up, vDir);
			// Rounding snaps to the nearest 45-degree sector and % 8 folds 8 back to 0: an angle
			// of 350 gives 7.78, rounds to 8 and becomes 0, the same as straight down.
			int _animDir = Mathf.RoundToInt(angle * 8 / 360) % 8;
			return (CurrentDir)(_animDir << 0);
		}
		public static CurrentDir GetAnimFourDirByVector(Vector2 vDir)
		{
			float angle = Vector3.Cross(-Vector2.up, vDir).z >= 0 ? Vector2.Angle(-Vector2.up, vDir) : 360 - Vector2.Angle(-Vector2.up, vDir);
			// Four sectors of 90 degrees; the shift doubles the index into the eight-direction
			// numbering, so (1, 0) gives angle 90, index 1, then 2, the same value the
			// eight-direction helper returns for it.
			int _animDir = Mathf.RoundToInt(angle * 4 / 360) % 4;
			return (CurrentDir)(_animDir << 1);//左移一位*2
		}

		// 将方位的枚举值进行转换Vector2
		public static Vector2 GetAnimDirection(CurrentDir _direction)
		{
			// Diagonals are normalized, so every listed direction returns a unit vector; any other
			// value gives Vector2.zero.
			switch (_direction)
			{
				case CurrentDir.Down:
					return new Vector2(0, -1);
				case CurrentDir.Up:
					return new Vector2(0, 1);
				case CurrentDir.Right:
					return new Vector2(1, 0);
				case CurrentDir.Left:
					return new Vector2(-1, 0);
				case CurrentDir.DownLeft:
					return new Vector2(-1, -1).normalized;
				case CurrentDir.DownRight:
					return new Vector2(1, -1).normalized;
				case CurrentDir.UpLeft:
					return new Vector2(-1, 1).normalized;
				case CurrentDir.UpRight:
					return new Vector2(1, 1).normalized;
				default:
					return Vector2.zero;
			}
		}
	}
}
