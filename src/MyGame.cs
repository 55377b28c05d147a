/*
 * Runs one play session: it sets the scene up, turns pointer input into emitter movement or panel
 * actions, spawns enemy balls on a timer, and spawns split children, coins and props. Two counters
 * gate spawning: enemyAmount, the number of live normal balls, and enemyNumAmount, the sum of
 * their num values; createEnemy and splitEnemy raise them, and SetEnemyKilled and
 * SetEnemyNumKilled lower or reset them. gameStatus decides what input and spawning do, and
 * setStatus also sets Time.timeScale, which freezes the Time.time based spawn timer during pause.
 * Enemies, bullets, coins and props all come from the singleton pools.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MyGame : MonoBehaviour
{
	public GameObject moon;
    public GameObject emitter;
    public GameObject wallLeft;
    public GameObject wallRight;
    /// <summary>
    /// Added to the moon's Euler angles every Update, so at 60 frames a second a y of 2 turns it
    /// 120 degrees per second.
    /// </summary>
    private Vector3 moonAngle;
    /// <summary>
    /// Screen-space position of this object; only its z is used later, as the depth for converting
    /// the pointer to world space.
    /// </summary>
    private Vector3 screenPos;
    private GameStatus gameStatus;
    /// <summary>
    /// Live normal balls on screen, checked against GetMaxActiveLimit; kept at zero or above.
    /// </summary>
    private float enemyAmount;
    /// <summary>
    /// Sum of the num values of live normal balls, checked against GetTotalEnemyNumLimit.
    /// </summary>
    private float enemyNumAmount;
    private float enemyInterval;
    /// <summary>
    /// Count of normal balls spawned by createEnemy, passed to GetEnemyNum.
    /// </summary>
    private int enemyTotal;
    /// <summary>
    /// Time.time of the last normal spawn, used for the enemyPeriod cooldown.
    /// </summary>
    private float enemyPeriod;
    private BossModeStatue bossMode;
    /// <summary>
    /// Holds a one-second delay until Start turns it into an absolute Time.time.
    /// </summary>
    private float nextEnemy = 1.0f;
    /// <summary>
    /// Flipped before each boss-phase spawn, so starting at -1 makes the first one use +1 and later
    /// ones alternate sides.
    /// </summary>
    private int bossEnemyDirection = -1;

	// Use this for initialization
	void Start ()
	{
        Application.targetFrameRate = 60;

		//背景音乐
        AudioCtrl.Instance.PlayBgm(AudioType.BGMNORMAL);

        //星球旋转
        moon.transform.eulerAngles = new Vector3(moon.transform.eulerAngles.x, moon.transform.eulerAngles.y, UnityEngine.Random.Range(-180.0f, 180.0f));
        // Random spin per session, -2 to 2 degrees per frame about y.
        moonAngle = new Vector3(0, UnityEngine.Random.Range(-2.0f, 2.0f), 0);

        screenPos = Camera.main.WorldToScreenPoint(transform.position);

        // The side walls are moved to the screen's left and right borders so they sit at the
        // visible edges whatever the aspect ratio.
        Vector3 pos = wallLeft.transform.position;
        pos.x = UtilsCtrl.Instance.screenEdge.leftBorder;
        wallLeft.transform.position = pos;

        pos = wallRight.transform.position;
        pos.x = UtilsCtrl.Instance.screenEdge.rightBorder;
        wallRight.transform.position = pos;

		// The first normal spawn comes one second after Start.
		nextEnemy = Time.time + nextEnemy;
        // Endless play begins at stage 0, and SetEnemyInterval runs after this so it reads that
        // stage.
        DataCtrl.Instance.currentEndlessStage = 0;
		this.SetEnemyInterval();
	}

	public void SetEnemyInterval()
	{
		// Config values are strings parsed with the invariant culture, so a value like "0.8" reads
		// the same on any device locale.
		if(DataCtrl.Instance.currentMode == (int)GameMode.CLASSIC)
		{
			enemyInterval = float.Parse(DataCtrl.Instance.commonData.enemyInterval, CultureInfo.InvariantCulture);
		}
		else if(DataCtrl.Instance.currentMode == (int)GameMode.ENDLESS)
		{
			// Only stages of type 1 set an interval; for other types enemyInterval keeps its
			// previous value.
			if(DataCtrl.Instance.endlessStages[DataCtrl.Instance.currentEndlessStage].type == 1)
			{
				enemyInterval = DataCtrl.Instance.endlessStages[DataCtrl.Instance.currentEndlessStage].enemyInterval;
			}
		}
	}

    private void MoveEmitter(bool isCanMove, float tPosX)
    {
        // Unity's object check skips the call when emitter is unassigned or destroyed.
        if(emitter)
        {
            emitter.GetComponent<Emitter>().Move(isCanMove, tPosX);
        }
    }
    
    //创建生成球球
    public void createEnemy(int skillId = 0, Vector3 bossPos = new Vector3())
    {
        // Only the GAMING and BOSSING states spawn; in any other state the call does nothing.
        if(this.gameStatus == GameStatus.GAMING)
        {
            // Skips the spawn when the num total or live count is at its limit, when the last
            // spawn was under enemyPeriod seconds ago while the num total exceeds 5, or when a
            // classic level has reached its amount. E.g. with enemyPeriod 2, a spawn at 10 s and a
            // num total of 8, a call at 11 s returns here.
            if((this.enemyNumAmount >= DataCtrl.Instance.GetTotalEnemyNumLimit()) || 
            	(this.enemyAmount >= DataCtrl.Instance.GetMaxActiveLimit()) || 
            	((Time.time - this.enemyPeriod < float.Parse(DataCtrl.Instance.commonData.enemyPeriod, CultureInfo.InvariantCulture)) && (this.enemyNumAmount > 5)) ||
            	((DataCtrl.Instance.currentMode == (int)GameMode.CLASSIC) && GameObject.Find("Canvas").GetComponent<UICtrl>().IsReachLvAmount()))
            {
                return;
            }

            EnemyData enemyData = new EnemyData();
            enemyData.isBounce = UtilsCtrl.Instance.IsBounce();
            // Range(-10, 10) on ints yields -10 to 9, so ten of twenty values give 1 and the side
            // is an even toss.
            int direction = UnityEngine.Random.Range(-10, 10) >= 0 ? 1 : -1;
            // With direction 1 the ball starts at x equal to half the screen width and gets a
            // negative x speed below, so it moves across from that edge; its height is a random
            // config fraction of half the screen height.
            enemyData.initPos = new Vector3(UtilsCtrl.Instance.screenEdge.width * 0.5f * direction, UnityEngine.Random.Range(float.Parse(DataCtrl.Instance.commonData.initHeight[0], CultureInfo.InvariantCulture), float.Parse(DataCtrl.Instance.commonData.initHeight[1], CultureInfo.InvariantCulture)) * 0.5f * UtilsCtrl.Instance.screenEdge.height, UtilsCtrl.Instance.screenEdge.gamePosZ);
            enemyData.size = UtilsCtrl.Instance.GetEnemySize();
            enemyData.num = UtilsCtrl.Instance.GetEnemyNum(this.enemyTotal, enemyData.isBounce, enemyData.size, -1, (int)NormalEnemy.NORMAL);
            enemyData.moveDis = UnityEngine.Random.Range(float.Parse(DataCtrl.Instance.commonData.moveDis[0], CultureInfo.InvariantCulture), float.Parse(DataCtrl.Instance.commonData.moveDis[1], CultureInfo.InvariantCulture)) * UtilsCtrl.Instance.screenEdge.width;
            // Spin and horizontal speed both take direction, so balls from either side turn and
            // travel as mirror images.
            enemyData.rSpeed = new Vector3(0.0f, direction * UnityEngine.Random.Range(float.Parse(DataCtrl.Instance.commonData.initAngularVelocityY[0], CultureInfo.InvariantCulture), float.Parse(DataCtrl.Instance.commonData.initAngularVelocityY[1], CultureInfo.InvariantCulture)), 0.0f);
            enemyData.hSpeed = new Vector3(-direction * float.Parse(DataCtrl.Instance.commonData.initVelocityX, CultureInfo.InvariantCulture), 0.0f, 0.0f);
            enemyData.isBossEnemy = false;
            enemyData.enemyId = (int)NormalEnemy.NORMAL;
            // The bounce count comes from the bounceBalls table at this ball's size.
            enemyData.bounceTimes = DataCtrl.Instance.bounceBalls[enemyData.size].times;
            
            // Each spawn adds one to the live count and its num to the num total; SetEnemyKilled
            // and SetEnemyNumKilled take these back when balls go.
            this.enemyTotal++;
            this.enemyAmount++;
            this.enemyNumAmount += enemyData.num;
            GameObject.Find("Canvas").GetComponent<UICtrl>().setEnemySmallAmount(enemyData.size);
            // Restarts the cooldown checked in the guard above.
            enemyPeriod = Time.time;
            GameObject obj = EnemysPool.Instance.GetPooledObject(enemyData.size);
            if(obj != null)
            {
                obj.GetComponent<EnemyObject>().Init(enemyData);
                obj.SetActive(true);
            }
        }
        else if(this.gameStatus == GameStatus.BOSSING)
        {
            // Boss-phase balls skip the limit checks and never touch the counters.
            EnemyData enemyData = new EnemyData();
            enemyData.isBounce = false;
            bool isBonus = false;
            enemyData.enemyId = (int)NormalEnemy.NORMAL;
            // Range(1, 101) yields 1 to 100, so the skill's param2 works as a percent; param2 30
            // makes 30 of 100 rolls a bonus ball.
            int chance = UnityEngine.Random.Range(1, 101);
            if(chance <= DataCtrl.Instance.bossSkills[skillId].param2)
            {
                isBonus = true;
                // Picks a bonus ball id from a roll of 1 to 99 taken modulo the bonusBalls count;
                // with 4 entries, 57 gives id 1.
                enemyData.enemyId = UnityEngine.Random.Range(1, 100) % DataCtrl.Instance.bonusBalls.Count;
            }

            this.bossEnemyDirection *= -1;
            // Skill 0 spawns at the boss itself; other skills spawn at the screen edge on the side
            // set by bossEnemyDirection, at the boss's height.
            if(skillId == 0)
            {
                enemyData.initPos = bossPos;
            }
            else
            {
                enemyData.initPos = new Vector3(bossEnemyDirection * UtilsCtrl.Instance.screenEdge.width * 0.5f, bossPos.y, bossPos.z);
            }
            
            // Bonus balls are always small and keep the plain num; normal boss balls get a random
            // size and a num scaled by GetBossEnemyParm.
            if(isBonus)
            {
                enemyData.num = UtilsCtrl.Instance.GetEnemyNum(this.enemyTotal, false, 0, skillId, enemyData.enemyId);
                enemyData.size = (int)BallSize.SMALL;
            }
            else
            {
                enemyData.num = UtilsCtrl.Instance.GetEnemyNum(this.enemyTotal, false, 0, skillId, enemyData.enemyId) * DataCtrl.Instance.GetBossEnemyParm();
                enemyData.size = UtilsCtrl.Instance.GetEnemySize();
            }    
            
            // Fixed travel distance of a fifth of the screen width, unlike the random range used
            // for normal spawns.
            enemyData.moveDis = 1f / 5 * UtilsCtrl.Instance.screenEdge.width;
            enemyData.rSpeed = new Vector3(0.0f, bossEnemyDirection * UnityEngine.Random.Range(float.Parse(DataCtrl.Instance.commonData.initAngularVelocityY[0], CultureInfo.InvariantCulture), float.Parse(DataCtrl.Instance.commonData.initAngularVelocityY[1], CultureInfo.InvariantCulture)), 0.0f);
            enemyData.hSpeed = new Vector3(-bossEnemyDirection * float.Parse(DataCtrl.Instance.commonData.initVelocityX, CultureInfo.InvariantCulture), 0.0f, 0.0f);
            enemyData.isBossEnemy = true;
            enemyData.bounceTimes = 0;

            GameObject obj = EnemysPool.Instance.GetPooledObject(enemyData.size);
            if(obj != null)
            {
                obj.GetComponent<EnemyObject>().Init(enemyData);
                obj.SetActive(true);
            }
        }
    }

	/// <summary>
	/// 小球碎裂生成小球
	/// </summary>
	/// <param name="pos">小球坐标</param>
	/// <param name="num">小球碎裂生成数量</param>
	/// <param name="size">小球size</param>
	/// <param name="isBossEnemy">是否为boss小球</param>
	/// <param name="isBounceBall">是否为弹球怪</param>
    public void splitEnemy(Vector3 pos, float num, int size, bool isBossEnemy, bool isBounceBall)
    {
        // Two halves are spawned, one size smaller than the parent and each with num rounded up
        // from half; num 7 gives two balls of 4. A small parent, size 0, would ask the pool for
        // size -1.
        EnemyData enemyData = new EnemyData();
        enemyData.isBounce = isBounceBall;
        enemyData.bounceTimes = 0;
        enemyData.isBossEnemy = isBossEnemy;
        enemyData.enemyId = (int)NormalEnemy.NORMAL;
        enemyData.initPos = pos;
        enemyData.num = Mathf.Ceil(num * 0.5f);
        enemyData.size = size - 1;
        enemyData.moveDis = 0f;
        enemyData.rSpeed = new Vector3(0.0f, UnityEngine.Random.Range(float.Parse(DataCtrl.Instance.commonData.initAngularVelocityY[0], CultureInfo.InvariantCulture), float.Parse(DataCtrl.Instance.commonData.initAngularVelocityY[1], CultureInfo.InvariantCulture)), 0.0f);
        float y = 0f;
        // Upward kick: balls at or above y 0 get 0.5, lower ones get more the lower they are; at y
        // -2 the kick is 2.7.
        if(pos.y >= 0f)
        {
        	y = 0.5f;
        }
        else
        {
        	y = -pos.y + 0.7f;
        }
        // The first half moves toward negative x.
        enemyData.hSpeed = new Vector3(-float.Parse(DataCtrl.Instance.commonData.initVelocityX, CultureInfo.InvariantCulture), y, 0.0f);
        
        GameObject obj = EnemysPool.Instance.GetPooledObject(enemyData.size);
        if(obj != null)
        {
            obj.GetComponent<EnemyObject>().Init(enemyData);
            // Boss balls stay out of the counters, as in createEnemy.
            if(!isBossEnemy)
            {
                this.enemyAmount++;
                this.enemyNumAmount += enemyData.num;
            }
            obj.SetActive(true); 
        }

        // The second half mirrors the first: spin reversed and x speed positive, with the same
        // upward kick.
        enemyData.rSpeed *= -1f;
        enemyData.hSpeed = new Vector3(float.Parse(DataCtrl.Instance.commonData.initVelocityX, CultureInfo.InvariantCulture), y, 0.0f);
        GameObject obj2 = EnemysPool.Instance.GetPooledObject(enemyData.size);
        if(obj2 != null)
        {
            obj2.GetComponent<EnemyObject>().Init(enemyData);
            if(!isBossEnemy)
            {
                this.enemyAmount++;
                this.enemyNumAmount += enemyData.num;
            }
            obj2.SetActive(true); 
        }
    }

    public void createCoins(float num, Vector3 pos, bool extra)
    {
    	// GetCoins turns num into a coin value; extra drops scale it by coinsExtraRate before
    	// rounding up.
    	float coinsNum = DataCtrl.Instance.GetCoins(num);
        if(extra)
        {
            coinsNum *= float.Parse(DataCtrl.Instance.commonData.coinsExtraRate, CultureInfo.InvariantCulture);
        }
        
        int CoinsInt = Mathf.CeilToInt(coinsNum);
        List<int[]> Coins = new List<int[]>();

        // Up to five, each unit becomes one small coin worth 1.
        if(CoinsInt <=5)
        {
            for (int i = 0; i < CoinsInt; i++)
            {
                Coins.Add(new int[]{0, 1});
            }
        }
        else
        {
            // Above five, exactly five coins drop: one large worth 40 percent, two medium at 20
            // percent and two small at 10 percent, each rounded up. For 12 that is 5, 3, 3, 2 and
            // 2, so the paid total of 15 can exceed CoinsInt.
            Coins.Add(new int[]{2, Mathf.CeilToInt(CoinsInt * 0.4f)});
            Coins.Add(new int[]{1, Mathf.CeilToInt(CoinsInt * 0.2f)});
            Coins.Add(new int[]{1, Mathf.CeilToInt(CoinsInt * 0.2f)});
            Coins.Add(new int[]{0, Mathf.CeilToInt(CoinsInt * 0.1f)});
            Coins.Add(new int[]{0, Mathf.CeilToInt(CoinsInt * 0.1f)});
        }

        for (int i = 0; i < Coins.Count; i++)
        {
            // The first element of each pair is the CoinsPool size index, the second the coin's
            // value.
            GameObject obj = CoinsPool.Instance.GetPooledObject(Coins[i][0]);
            if (obj != null)
            {
                CoinData coinData;
                coinData.coin = Coins[i][1];
                coinData.initPos = pos;
                // Random spread sideways and upward, with a random spin.
                coinData.hSpeed = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0f, 0.5f), 0.0f);
				coinData.rSpeed = new Vector3(0.0f, UnityEngine.Random.Range(5f, 15f), 0.0f);
                obj.GetComponent<Coin>().Init(coinData);
                obj.SetActive(true);
            }
        }

        // Only endless mode can drop a prop here; a negative id from GetProps means none.
        if(DataCtrl.Instance.currentMode == (int)GameMode.ENDLESS)
        {
            int propId = UtilsCtrl.Instance.GetProps();
            if(propId >= 0)
            {
                GameObject obj1 = PropPool.Instance.GetPooledObject(propId);
                if (obj1 != null)
                {
                    PropData propData;
                    propData.propId = propId;
                    propData.initPos = pos;
                    propData.hSpeed = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0f, 0.5f), 0.0f);
                    propData.rSpeed = new Vector3(0.0f, UnityEngine.Random.Range(5f, 15f), 0.0f);
                    obj1.GetComponent<Prop>().Init(propData);
                    obj1.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// isClear zeroes the num total; otherwise killedNum is subtracted and the result clamped at
    /// zero.
    /// </summary>
    public void SetEnemyNumKilled(float killedNum, bool isClear = false)
    {
        if(isClear)
        {
            this.enemyNumAmount = 0;
        }
        else
        {
            this.enemyNumAmount -= killedNum;
            if (this.enemyNumAmount <= 0)
            {
                this.enemyNumAmount = 0;
            }
        }
    }

    /// <summary>
    /// 小球销毁，屏幕上的小球减少
    /// </summary>
    /// <param name="isClear">是否全部清除小球</param>
    /// <param name="enemySize">小球size</param>
    public void SetEnemyKilled(bool isClear = false, int enemySize = 2)
    {
        // enemySize does not change the result; one kill removes one from the live count, clamped
        // at zero.
        if(isClear)
        {
            this.enemyAmount = 0;
        }
        else
        {
            this.enemyAmount -= 1;   

            if (this.enemyAmount <= 0)
            {
                this.enemyAmount = 0;
            }
        }
    }

    /// <summary>
    /// Stores the status, then applies side effects. Pause stops the emitter and sets timeScale 0,
    /// which also freezes Time.time and so the spawn timer; GAMING refreshes the emitter's bullets.
    /// </summary>
    public void setStatus(GameStatus status)
    {
        this.gameStatus = status;
        if (this.gameStatus == GameStatus.GAMEPAUSE)
        {
            MoveEmitter(false, 0);
            Time.timeScale = 0;
        }
        else if (this.gameStatus == GameStatus.GAMEOVER)
        {
            MoveEmitter(false, 0);
            Time.timeScale = 1;
        }
        else if (this.gameStatus == GameStatus.GAMING)
        {
            this.emitter.GetComponent<Emitter>().SetBullets();
            Time.timeScale = 1;
        }
        else if (this.gameStatus == GameStatus.BOSSREADY)
        {
            Time.timeScale = 1;  
        }
        else if (this.gameStatus == GameStatus.BOSSING)
        {
            // Entering BOSSING also marks bossMode as in play; statuses not listed here only store
            // the value.
            bossMode = BossModeStatue.BOSSGAMGING;
            Time.timeScale = 1;  
        }
    }

    public GameStatus GetStatus()
    {
        return this.gameStatus;
    }

    public bool IsCanbeClickUI()
    {
        return this.gameStatus == GameStatus.READY;
    }

    public BossModeStatue GetBossMode()
    {
        return this.bossMode;
    }

    public void SetBossMode(BossModeStatue bossModeStatue)
    {
        this.bossMode = bossModeStatue;
    }

	// Update is called once per frame
	void Update ()
	{
        // Runs on every frame the button is held, not only on the press.
        if (Input.GetMouseButton(0))
        {
        	if (UtilsCtrl.Instance.IsPointerOverUIObject() == TouchedType.GAME)
        	{
		        if (this.gameStatus == GameStatus.READY)
	            {
                    // The first tap in READY builds the bullet pool for the chosen tank and starts
                    // the intro animation; moving to ANIMATION at once keeps the still-held button
                    // from running this again next frame.
                    BulletsPool.Instance.InitBulletPool();
                    UtilsCtrl.Instance.InitEnemySize();
                    this.gameStatus = GameStatus.ANIMATION;
                    GameObject.Find("Canvas/StartObject").GetComponent<StartAminEvent>().AnimOut();
	            }
	            else if ((this.gameStatus == GameStatus.GAMING) || (this.gameStatus == GameStatus.BOSSREADY) || (this.gameStatus == GameStatus.BOSSCOMMING) || (this.gameStatus == GameStatus.BOSSING))
	            {
		            // Follows the pointer in world space using screenPos.z as depth.
		            float mouse_x = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.x, screenPos.z)).x;
		            MoveEmitter(true, mouse_x);
	            }
        	}
        	else if(UtilsCtrl.Instance.IsPointerOverUIObject() == TouchedType.SKINPANEL)
        	{
                // A press over a panel area is routed to that panel's own handler, one per
                // TouchedType.
                GameObject.Find("Canvas/SkinsObject").GetComponent<SkinAnimEvent>().BtnSkins();
            }
            else if(UtilsCtrl.Instance.IsPointerOverUIObject() == TouchedType.DAILYPANEL)
            {
                GameObject.Find("Canvas/DailyObject").GetComponent<DailyReward>().OnBtnDailys();
            }
            else if(UtilsCtrl.Instance.IsPointerOverUIObject() == TouchedType.CARPANEL)
            {
                GameObject.Find("Canvas/CarObject").GetComponent<CarList>().BtnCars();
            }
            else if(UtilsCtrl.Instance.IsPointerOverUIObject() == TouchedType.FEEDBACKPANEL)
            {
                GameObject.Find("Canvas/FeedbackObject").GetComponent<Feedback>().Close();
            }
        }
        // Releasing the button stops the emitter in every state where it can move.
        if (Input.GetMouseButtonUp(0))
        {
            if ((this.gameStatus == GameStatus.GAMING) || 
                (this.gameStatus == GameStatus.BOSSREADY) ||
                (this.gameStatus == GameStatus.BOSSCOMMING) ||
                (this.gameStatus == GameStatus.BOSSING))
            {
                MoveEmitter(false, 0);
            }
        }

        //创建绿圈
        if ((this.gameStatus == GameStatus.GAMING) &&
            (this.enemyAmount < DataCtrl.Instance.GetMaxActiveLimit()) && 
            (Time.time > nextEnemy) &&
            (this.enemyNumAmount < DataCtrl.Instance.GetTotalEnemyNumLimit()))
        {
            // In classic mode the level amount must not be reached yet; endless mode has no such
            // check.
            if(((DataCtrl.Instance.currentMode == (int)GameMode.CLASSIC) && 
            	(!GameObject.Find("Canvas").GetComponent<UICtrl>().IsReachLvAmount()))
            	||
            	(DataCtrl.Instance.currentMode == (int)GameMode.ENDLESS))
        	{
        		// The next time is set before createEnemy, so a spawn that createEnemy's cooldown
        		// rejects still waits a full interval.
        		nextEnemy = Time.time + this.enemyInterval;
            	this.createEnemy();
        	}
        }
    
        //星球带动旋转
        moon.transform.eulerAngles += moonAngle;
	}
}
