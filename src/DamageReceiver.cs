/*
 * Keeps a networked player's health in step under Photon. A hit found on any client goes by RPC to
 * the master client, which subtracts it from the owner's "PlayerHP" custom property, adds it to a
 * per-shooter tally in team mode, and at zero registers the kill and sends a kill RPC to every
 * client. The owner gets its own RPC to lower its local health, show a hit indicator and delay
 * regeneration, while other clients only raise OnDamage. Initialize must run before Update,
 * because it sets myView. Health is only written to the property once initialized is true.
 */
using UnityEngine;
using Photon;
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using PrivaRex;

public partial class DamageReceiver : PunBehaviour
{
    /// <summary>
    /// Damage total for one shooter, kept by the master client in team mode. On death, entries
    /// other than the killer and the victim are paid out as assists.
    /// </summary>
    [Serializable]
    public class ShooterDetail
    {
        public int shooterID;
        public int damageApplied;
    }

    public enum DamageType {
        Bullet,
        ShotgunBullet,
        Explosion,
        Fall
    }

    /// <summary>
    /// Filled only on the master client. Cleared on death and when the owner's HP property comes
    /// back at full, and scaled down when the owner heals.
    /// </summary>
    public List<ShooterDetail> shooterDetails;
    /// <summary>
    /// On the owner this is lowered by playerHit_Onwer and raised by regeneration. On the master
    /// client it is copied from the owner's "PlayerHP" property every frame.
    /// </summary>
    public float health = 100;

    public delegate void DamageReceivedEvent(float amount);
    public event DamageReceivedEvent OnDamaged;

    public delegate void DamageReceiveEvent();
    /// <summary>
    /// Raised only on clients that do not own this view, once per hit.
    /// </summary>
    public event DamageReceiveEvent OnDamage;

    public delegate void deathtEvent(int killerID);
    /// <summary>
    /// Raised on every client by both kill RPCs, with the killer's ID.
    /// </summary>
    public event deathtEvent onDeath;

    /// <summary>
    /// Receives the killer ID, damage type, bone and a killer-to-victim direction.
    /// </summary>
    public event KilledEvent onKilled;

    /// <summary>
    /// Regeneration starts once Time.time passes this value plus one second. A hit pushes it 3
    /// seconds ahead, and each heal sets it to the current time, so heals repeat about once a
    /// second.
    /// </summary>
    private float lastHealTime = 0;

    [Sirenix.OdinInspector.ShowInInspector]
    bool isAlive = false;
    private bool isMultiplayer = false;

    private PhotonView myView;
    private Transform myTransform;

    [Sirenix.OdinInspector.ShowInInspector]
    private bool initialized = false;

    private bool teamMode = false;

    /// <summary>
    /// Every client stores the player transform, but only the owner goes on. In testing mode
    /// initialized stays false, so Net_UpdateHealth does nothing and the full-health property is
    /// not written here.
    /// </summary>
    public void MasterInit(Transform _player)
    {
        myTransform = _player;
        if (!photonView.isMine)
            return;

        initialized = !RougeGameManager.GetInstance().isTesting;
        Net_UpdateHealth(PropertiesKeys.PlayerHealth);

        //SetUp HUD Manager
        bl_HudDamageManager.GetInstance().SetUp(PropertiesKeys.PlayerHealth, PropertiesKeys.PlayerHealth);

        bl_IndicatorManager.GetInstance().SetLocalPlayer(myTransform);
    }
    /// <summary>
    /// The owner heals 15 at a time while below PropertiesKeys.PlayerHealth. The master client, for
    /// views it does not own, copies the owner's property into health so
    /// OnPhotonPlayerPropertiesChanged has a value to compare against.
    /// </summary>
    void Update()
    {
        if (!initialized)
            return;
        if(myView.isMine) {
            // Example: a hit at t=10 sets lastHealTime to 13, so the first heal comes on the first
            // frame after t=14. After that the next one comes a little after t=15.
            if (health < PropertiesKeys.PlayerHealth && Time.time > lastHealTime + 1) {
                Net_IncrementHealth(15);
            }
        } else if (PhotonNetwork.isMasterClient) {
            health = (byte)photonView.owner.CustomProperties["PlayerHP"];
        }
    }
    public void Initialize()
    {
        myView = photonView;
        isAlive = true;

        shooterDetails = new List<ShooterDetail>();
        teamMode = MatchNetworkManager.GetInstance().teamMode();

        initialized = true;
    }

    /// <summary>
    /// Called on the shooter's client against the victim's receiver, and sends the local player's
    /// ID as the shooter. It returns false only when this copy already thinks the player is dead.
    /// Head hits are set to 75 whatever the weapon's damage.
    /// </summary>
    public bool Damage(Vector3 position, float damageTaken, HumanBodyBones bodyPart, DamageType damageType = DamageReceiver.DamageType.Bullet)
    {
        if (!isAlive)
        {
            return false;
        }

        //head shot damage increase. (Magic number)
        damageTaken = bodyPart == HumanBodyBones.Head ? 75 : damageTaken;
        // Keeps the value inside what the byte casts below can carry. For example, 200 becomes
        // 150.
        damageTaken = Mathf.Clamp(damageTaken, 0, 150);  

        // Explosions go to their own RPC, which carries the hit position instead of a bone.
        if (damageType == DamageType.Explosion)
        {
            photonView.RPC("playerHit_Explosion_Master", PhotonTargets.MasterClient, PhotonNetwork.player.ID, (byte)damageTaken, (byte)damageType, position);
        }else
        {
            photonView.RPC("playerHit_Master", PhotonTargets.MasterClient, PhotonNetwork.player.ID, (byte)damageTaken, (byte)bodyPart, (byte)damageType);
        }

        // Sent to the owner. The shooter ID travels as a byte here, unlike the int sent to the
        // master client.
        photonView.RPC("playerHit_Onwer", photonView.owner, (byte)PhotonNetwork.player.ID, (byte)damageTaken, position);

        // PhotonTargets.Others leaves out the sender, so the next line runs the handler locally.
        // On the owner, the handler returns at once.
        photonView.RPC("playerHit_Client", PhotonTargets.Others);
        playerHit_Client();

        return true;
    }

    [PunRPC]
    void playerHit_Explosion_Master(int shooterID, byte amount, byte damageType, Vector3 position)
    {
        if (!isAlive)
            return;

        // Explosions are always recorded against the hips, so they can never count as headshots.
        Hit_Control(shooterID, amount, (byte)HumanBodyBones.Hips, (byte)DamageType.Explosion, position);
    }

    /// <summary>
    /// Hits are dropped if the match manager marks the shooter as dead. The damage type passed on
    /// is always Bullet, whatever the damageType argument was.
    /// </summary>
    [PunRPC]
    void playerHit_Master(int shooterID, byte amount, byte humanBone, byte damageType)
    {
        if (!isAlive) return;

        NetworkPlayer player = MatchNetworkManager.GetInstance().GetNetworkPlayer(shooterID);

        if (player.isDead)
            return;

        Hit_Control(shooterID, amount, humanBone, (byte)DamageType.Bullet, Vector3.zero);
    }

    /// <summary>
    /// Works from the owner's HP property, not the local health field. Example: property 40 and a
    /// hit of 75 give -35, which triggers PlayerDead. On a non-master client this does nothing but
    /// log.
    /// </summary>
    void Hit_Control(int shooterID, byte amount, byte humanBone, byte damageType, Vector3 position)
    {
        HumanBodyBones bone = (HumanBodyBones)humanBone;
        bool headShot = bone == HumanBodyBones.Head;

        if (PhotonNetwork.isMasterClient)
        {
            int damageTaken = (int)amount;

            int tmpHealth = (byte)photonView.owner.CustomProperties["PlayerHP"];
            tmpHealth -= damageTaken;         

            Net_UpdateHealth((byte)tmpHealth);

            // Self-damage is not tallied. Two hits of 30 from shooter 3 leave one entry holding
            // 60.
            if (teamMode && shooterID != photonView.ownerId)
            {
                if (shooterDetails == null)
                { shooterDetails = new List<ShooterDetail>(); }
                ShooterDetail shooter = shooterDetails.Find(_shooter => _shooter.shooterID == shooterID);
                if (shooter != null)
                {
                    shooter.damageApplied += (int)amount;
                }
                else
                {
                    shooterDetails.Add(new ShooterDetail()
                    {
                        shooterID = shooterID,
                        damageApplied = (int)amount,
                    });
                }
            }

            if (tmpHealth <= 0)
            {
                tmpHealth = 0;
                // PlayerDead writes full health back to the property afterwards, ready for the
                // respawn.
                PlayerDead(shooterID, photonView.ownerId, humanBone, damageType, position);
            }
        }else
        {
            Debug.Log("ERROR...yeah");
        }
    }

    [PunRPC]
    void playerHit_Onwer(byte shooterID, byte damageTaken, Vector3 hitPosition)
    {            
        // The master client's Hit_Control has already taken the damage off its own player's health.
        if (!PhotonNetwork.isMasterClient)
            health -= damageTaken; //Should never go below 0, since spawn will occur before it goes under...if it does then Game over.

        // Looks up the shooter's transform by ID so the damage indicator can point at them.
        var player = MatchNetworkManager.GetInstance().GetPlayerTransform(shooterID);
        bl_IndicatorUtils.SetIndicator(player.gameObject, hitPosition);

        //send event to have UI use it
        bl_DamageDelegate.OnDamageEvent(health);

        // Together with the 1-second wait in Update, the next heal comes at least 4 seconds after
        // this hit.
        lastHealTime = Time.time + 3;
    }

    //For everyone else besides the user. (Priavte only for the MasterClient, Public to all)
    [PunRPC]
    void playerHit_Client()
    {
        // The owner returns here because it reacts through playerHit_Onwer instead.
        if (photonView.isMine)
            return;

        if (OnDamage != null)
        {
            OnDamage();
        }
    }

    /// <summary>
    /// Marks the player alive on every client that calls it. Only the owner resets the HP property
    /// and the HUD, and nothing is written if Initialize has not set myView yet.
    /// </summary>
    public void Revive()
    {
        isAlive = true;
        if(myView != null)
        {
            if (myView.isMine)
            {
                Net_UpdateHealth(PropertiesKeys.PlayerHealth);
                bl_HudDamageManager.GetInstance().SetUp(PropertiesKeys.PlayerHealth, PropertiesKeys.PlayerHealth);
            }
        }
    }
    /// <summary>
    /// Runs on the master client from Hit_Control. A grenade kill goes to PhotonTargets.All. A
    /// weapon kill runs locally and then goes to Others. Either way, every client runs the kill
    /// handler once.
    /// </summary>
    public void PlayerDead(int killer, int victim, byte humanBone, byte damageType, Vector3 hitPosition)
    {
        isAlive = false;
        
        int winner = killer;

        MatchNetworkManager.GetInstance().RegisterKill(winner, victim, humanBone == (byte)HumanBodyBones.Head);

        if (damageType == (byte)DamageType.Explosion)
        {
            photonView.RPC("KillPlayerWithGrenade", PhotonTargets.All, winner, victim, hitPosition);
        } else
        {
            KillPlayerWithWeapon(winner, victim, humanBone, damageType);
            photonView.RPC("KillPlayerWithWeapon", PhotonTargets.Others, winner, victim, humanBone, damageType);
        }

        // Each shooter in the list other than the killer and the victim gets ReceiveAssist on
        // their own client, carrying their damage total as a byte. The list is then emptied for
        // the next life.
        if(teamMode && shooterDetails != null)
        {
            for (int i = 0; i < shooterDetails.Count; i++)
            {
                if (shooterDetails[i].shooterID != winner && shooterDetails[i].shooterID != victim)
                {
                    Debug.Log("Player ID: " + shooterDetails[i].shooterID + " assit: " + shooterDetails[i].damageApplied);
                    photonView.RPC("ReceiveAssist", PhotonPlayer.Find(shooterDetails[i].shooterID), (byte)shooterDetails[i].damageApplied);
                } else
                {
                    Debug.Log(shooterDetails[i].shooterID + " VS: " + winner);
                }
            }

            shooterDetails.Clear();
        }

        Net_UpdateHealth(PropertiesKeys.PlayerHealth);
    }

    /// <summary>
    /// Runs on every client. The killer's client plays the kill sound and calls AddKill with this
    /// view's owner ID. The victim's owner records the death. On a self-kill the first branch
    /// fails, so the owner records a death.
    /// </summary>
    [PunRPC]
    void KillPlayerWithWeapon(int killerID, int victimID, byte humanBone, byte damageType)
    {
        if (!initialized)
        { myView = photonView; }
        isAlive = false;

        bool headShot = humanBone == (byte)HumanBodyBones.Head;
        if (killerID == PhotonNetwork.player.ID && killerID != victimID)
        {
            AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Kill, 0.25f);
            MatchNetworkManager.GetInstance().AddKill(myView.owner.ID, headShot);
        }
        else if (myView.isMine)
        {
            MatchNetworkManager.GetInstance().AddDeath(killerID);
            AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Death);
        }        

        if (onDeath != null)
            onDeath(killerID);

        if (onKilled != null)
        {
            try
            {
                // If either player can't be found, the exception is logged and onKilled is
                // skipped. The direction runs from killer to victim and is not normalized.
                Vector3 killerPos = MatchNetworkManager.GetInstance().GetNetworkPlayer(killerID).myTransform.position;
                Vector3 victimPos = MatchNetworkManager.GetInstance().GetNetworkPlayer(victimID).myTransform.position;
                Vector3 dir = victimPos - killerPos;
                onKilled(killerID, (DamageType)damageType, (HumanBodyBones)humanBone, dir);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// Same flow as KillPlayerWithWeapon, but it is never a headshot and AddKill gets an extra
    /// argument of 3. onKilled gets a normalized direction from the grenade to the victim, with the
    /// bone set to the hips.
    /// </summary>
    [PunRPC]
    void KillPlayerWithGrenade(int killerID, int victimID, Vector3 grenadePosition)
    {
        if (!initialized)
        { myView = photonView; }
        isAlive = false;
        bool headShot = false;
        //Play a sound
        if (killerID == PhotonNetwork.player.ID && killerID != victimID)
        {
            AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Kill, 0.25f);
            MatchNetworkManager.GetInstance().AddKill(myView.owner.ID, headShot, 3);
        }
        else if (myView.isMine)
        {
            MatchNetworkManager.GetInstance().AddDeath(killerID);
            AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Death);
        }

        if (onDeath != null)
            onDeath(killerID);

        if (onKilled != null)
        {
            try
            {
                Vector3 victimPos = MatchNetworkManager.GetInstance().GetNetworkPlayer(victimID).myTransform.position;
                Vector3 dir = (victimPos - grenadePosition).normalized;
                onKilled(killerID, DamageType.Explosion,
                    HumanBodyBones.Hips, dir);
            }catch(Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }

    [PunRPC]
    void ReceiveAssist(byte amount)
    {
        MatchNetworkManager.GetInstance().AddAssist(amount);
        AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Assist);
    }

    /// <summary>
    /// Does nothing until initialized. Values above PropertiesKeys.PlayerHealth are capped before
    /// the property and the local field are set; for example, 120 becomes 100 if the cap is 100.
    /// </summary>
    private void Net_UpdateHealth(byte amount)
    {
        if (!initialized)
            return;
        amount = amount < 0 ? (byte)0 : amount;
        amount = amount > PropertiesKeys.PlayerHealth ? (byte)PropertiesKeys.PlayerHealth : amount;

        Hashtable newProps = new Hashtable { { "PlayerHP", amount } };
        photonView.owner.SetCustomProperties(newProps);
        health = amount;
    }

    /// <summary>
    /// Called only from Update, after its initialized check. Example: 90 plus 15 is capped to 100.
    /// If setting the property fails, health stays raised but lastHealTime is not moved, so the
    /// next frame tries again.
    /// </summary>
    private void Net_IncrementHealth(byte amount)
    {
        health += amount;

        health = health > PropertiesKeys.PlayerHealth ? PropertiesKeys.PlayerHealth : health;
        
        try
        {
            Hashtable newProps = new Hashtable { { "PlayerHP", (byte)health } };
            photonView.owner.SetCustomProperties(newProps);
            bl_HudDamageManager.GetInstance().UpdateHealth(health);
            lastHealTime = Time.time;
        }
        catch
        {
            Debug.Log("Error while trying to update player's health");
        }
    }

    /// <summary>
    /// Runs on the master client and only for changes to this view owner's "PlayerHP". A value back
    /// at full clears the shooter tally. A value above the copied health is a heal, and each
    /// shooter's damage is cut by the healed fraction of the new value.
    /// </summary>
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        PhotonPlayer targetPlayer = playerAndUpdatedProps[0] as PhotonPlayer;
        Hashtable changedProps = playerAndUpdatedProps[1] as Hashtable;

        object hpObject;
        if (PhotonNetwork.isMasterClient && targetPlayer == photonView.owner &&
            changedProps.TryGetValue("PlayerHP", out hpObject))
        {
            var playerHp = (byte)hpObject;
            if(playerHp == PropertiesKeys.PlayerHealth)
            {
                if (shooterDetails != null && shooterDetails.Count > 0)
                {
                    shooterDetails.Clear();
                }
            }else if (playerHp > health)
            {
                //calculate the difference....
                var factor = 1 - (health / playerHp);
                if (shooterDetails != null)
                {
                    //We need to reduce the damage applid by
                    for (int i = 0; i < shooterDetails.Count; i++)
                    {
                        shooterDetails[i].damageApplied -= (int)(shooterDetails[i].damageApplied * (factor));
                    }
                }
            }
        }
    }
}
