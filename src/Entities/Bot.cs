/*
 * A range bot drawn as a head circle sitting on a body rectangle centred on Position. Update moves
 * it by its behavior: it either strafes back and forth around an anchor X or toggles visibility on
 * a pop-up cycle. Draw and the hit tests derive the same geometry from Position, so changing one
 * means changing the other. TakeDamage lowers health and kills the bot at zero; Respawn restores
 * it at a new spot.
 */
using System.Numerics;
using Raylib_cs;

namespace AimTrainerPro.Entities;

public enum BotBehavior
{
    Static,
    Strafing,
    PopUp
}

public class Bot
{
    public Vector2 Position { get; set; }
    public BotBehavior Behavior { get; set; }
    public bool IsAlive { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    
    // Head hitbox
    public float HeadRadius { get; set; } = 15f;
    
    // Body hitbox (larger area below head)
    public float BodyWidth { get; set; } = 40f;
    public float BodyHeight { get; set; } = 80f;
    
    // Movement
    public float StrafeSpeed { get; set; } = 200f;
    public float StrafeDirection { get; set; } = 1f;
    public float StrafeRange { get; set; } = 150f;
    /// <summary>
    /// Centre of the strafe range; set only by the constructor and Respawn, so assigning Position
    /// directly does not move the range.
    /// </summary>
    private float _strafeOrigin;
    
    // Pop-up timing
    public float PopUpDuration { get; set; } = 1.5f;
    public float PopUpInterval { get; set; } = 2f;
    /// <summary>
    /// Time spent in the current visible or hidden phase of the pop-up cycle.
    /// </summary>
    private float _popUpTimer;
    
    // Health
    public int Health { get; set; } = 100;
    public int MaxHealth { get; set; } = 100;
    
    private static readonly Color HeadColor = new(255, 200, 150, 255);
    private static readonly Color BodyColor = new(80, 80, 100, 255);
    private static readonly Color OutlineColor = new(40, 40, 50, 255);
    
    public Bot(Vector2 position, BotBehavior behavior = BotBehavior.Static)
    {
        Position = position;
        _strafeOrigin = position.X;
        Behavior = behavior;
    }
    
    public void Update(float deltaTime, float screenWidth)
    {
        if (!IsAlive) return;
        
        switch (Behavior)
        {
            case BotBehavior.Strafing:
                Position = new Vector2(
                    Position.X + StrafeSpeed * StrafeDirection * deltaTime,
                    Position.Y
                );
                
                // Example: with origin 500, range 150 and speed 200, a 0.1 s frame at X 640
                // reaches 660, so the direction flips and X is pulled back to 650.
                if (Position.X > _strafeOrigin + StrafeRange || 
                    Position.X < _strafeOrigin - StrafeRange)
                {
                    StrafeDirection *= -1f;
                    Position = new Vector2(
                        Math.Clamp(Position.X, _strafeOrigin - StrafeRange, _strafeOrigin + StrafeRange),
                        Position.Y
                    );
                }
                break;
                
            case BotBehavior.PopUp:
                _popUpTimer += deltaTime;
                
                // With the defaults the bot shows for 1.5 s and hides for 2 s. The timer restarts
                // at zero on each switch, so any overshoot past the limit is dropped.
                if (IsVisible && _popUpTimer >= PopUpDuration)
                {
                    IsVisible = false;
                    _popUpTimer = 0f;
                }
                else if (!IsVisible && _popUpTimer >= PopUpInterval)
                {
                    IsVisible = true;
                    _popUpTimer = 0f;
                }
                break;
        }
    }
    
    public void Draw()
    {
        if (!IsAlive || !IsVisible) return;
        
        float bodyTop = Position.Y - BodyHeight / 2f;
        // Example: Position.Y 400 with BodyHeight 80 gives bodyTop 360 and a head centre of 345,
        // so the head touches the top of the body.
        float headCenterY = bodyTop - HeadRadius;
        
        // Draw body
        var bodyRect = new Rectangle(
            Position.X - BodyWidth / 2f,
            bodyTop,
            BodyWidth,
            BodyHeight
        );
        Raylib.DrawRectangleRec(bodyRect, BodyColor);
        Raylib.DrawRectangleLinesEx(bodyRect, 2f, OutlineColor);
        
        // Draw head
        Raylib.DrawCircle((int)Position.X, (int)headCenterY, HeadRadius, HeadColor);
        Raylib.DrawCircleLines((int)Position.X, (int)headCenterY, HeadRadius, OutlineColor);
        
        // Draw health bar (shows above head)
        if (Health < MaxHealth)
        {
            float healthPercent = (float)Health / MaxHealth;
            int barWidth = (int)BodyWidth;
            int barHeight = 6;
            // Example: bodyTop 360 puts the bar at 360 − 40 − 15 = 305, above the head's top at
            // 330 with the default sizes.
            int barY = (int)(bodyTop - BodyHeight / 2 - 15);
            
            // Background
            Raylib.DrawRectangle((int)(Position.X - barWidth / 2), barY, barWidth, barHeight, new Color(50, 50, 50, 200));
            // Health fill
            Color healthColor = healthPercent > 0.5f ? new Color(100, 200, 100, 255) : new Color(255, 100, 100, 255);
            Raylib.DrawRectangle((int)(Position.X - barWidth / 2), barY, (int)(barWidth * healthPercent), barHeight, healthColor);
        }
    }
    
    public bool CheckHeadshot(Vector2 point)
    {
        if (!IsAlive || !IsVisible) return false;
        
        float bodyTop = Position.Y - BodyHeight / 2f;
        float headCenterY = bodyTop - HeadRadius;
        Vector2 headCenter = new Vector2(Position.X, headCenterY);
        
        return Vector2.Distance(point, headCenter) <= HeadRadius;
    }
    
    public bool CheckBodyshot(Vector2 point)
    {
        if (!IsAlive || !IsVisible) return false;
        
        float bodyTop = Position.Y - BodyHeight / 2f;
        var bodyRect = new Rectangle(
            Position.X - BodyWidth / 2f,
            bodyTop,
            BodyWidth,
            BodyHeight
        );
        
        return Raylib.CheckCollisionPointRec(point, bodyRect);
    }
    
    public bool CheckHit(Vector2 point, bool headOnly = false)
    {
        // The head is tested first; with headOnly set, only the head circle counts.
        if (CheckHeadshot(point)) return true;
        if (!headOnly && CheckBodyshot(point)) return true;
        return false;
    }
    
    public int TakeDamage(bool isHeadshot, bool hasArmor)
    {
        int damage = isHeadshot ? 156 : 39;
        if (hasArmor && !isHeadshot)
        {
            // Example: an armoured body hit does 39 × 0.7 = 27.3, truncated to 27. From 100 health
            // a headshot kills at once, unarmoured body hits kill on the third, and armoured ones
            // on the fourth.
            damage = (int)(damage * 0.7f); // 30% reduction with armor
        }
        
        Health -= damage;
        if (Health <= 0)
        {
            Health = 0;
            IsAlive = false;
        }
        // Returns the full damage dealt, even when it exceeds the health that was left.
        return damage;
    }
    
    public void Respawn(Vector2 newPosition)
    {
        Position = newPosition;
        // Resets the strafe anchor and pop-up timer but keeps StrafeDirection and Behavior.
        _strafeOrigin = newPosition.X;
        Health = MaxHealth;
        IsAlive = true;
        IsVisible = true;
        _popUpTimer = 0f;
    }
}
