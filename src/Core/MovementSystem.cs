using System.Numerics;
using Raylib_cs;

namespace AimTrainerPro.Core;

public enum MovementState
{
    Idle,
    Moving,
    Stopping,
    CounterStrafing
}

/// <summary>
/// Simulates WASD movement and models the loss of accuracy while moving and its recovery after
/// stopping, including counter-strafes.
/// </summary>
public class MovementSystem
{
    // UI position of the player OBJECT (not the crosshair)
    public Vector2 Position { get; private set; }
    
    // Movement velocity
    public Vector2 Velocity { get; private set; }
    
    // Movement state
    public MovementState State { get; private set; }
    
    // Movement speed in pixels per second
    public float MoveSpeed { get; set; } = 400f;
    
    // Accuracy recovery time after stopping (in seconds)
    public float AccuracyRecoveryTime { get; set; } = 0.08f;
    private float _stopTimer;
    
    // Track last direction for counter-strafe detection
    private float _lastDirectionX;
    private bool _counterStrafeDetected;
    private const float COUNTER_STRAFE_WINDOW = 0.1f;
    private float _counterStrafeTimer;
    
    // Keyboard state
    public bool KeyW { get; private set; }
    public bool KeyA { get; private set; }
    public bool KeyS { get; private set; }
    public bool KeyD { get; private set; }
    public bool KeySpace { get; private set; }
    public bool KeyCtrl { get; private set; }
    
    // Screen bounds
    private int _screenWidth;
    private int _screenHeight;
    
    // Player object collision radius (UI)
    private const float PLAYER_RADIUS = 20f;
    
    // Accuracy multiplier based on movement state
    public float AccuracyMultiplier { get; private set; } = 1f;
    
    public MovementSystem(int screenWidth, int screenHeight)
    {
        _screenWidth = screenWidth;
        _screenHeight = screenHeight;
        Position = new Vector2(screenWidth / 2f, screenHeight / 2f);
    }
    
    public void Update(float deltaTime)
    {
        // Read keyboard inputs
        KeyW = Raylib.IsKeyDown(KeyboardKey.W);
        KeyA = Raylib.IsKeyDown(KeyboardKey.A);
        KeyS = Raylib.IsKeyDown(KeyboardKey.S);
        KeyD = Raylib.IsKeyDown(KeyboardKey.D);
        KeySpace = Raylib.IsKeyDown(KeyboardKey.Space);
        KeyCtrl = Raylib.IsKeyDown(KeyboardKey.LeftControl);
        
        // Calculate movement direction
        Vector2 direction = Vector2.Zero;
        
        if (KeyW) direction.Y -= 1f;
        if (KeyS) direction.Y += 1f;
        if (KeyA) direction.X -= 1f;
        if (KeyD) direction.X += 1f;
        
        // Normalize
        if (direction.LengthSquared() > 0f)
        {
            // Diagonal input is normalised so it moves no faster than a single axis.
            direction = Vector2.Normalize(direction);
        }
        
        // Detect counter-strafe (direction changed from one side to opposite)
        float currentDirX = direction.X;
        // Only a reversal between non-zero X directions counts; releasing a key to zero does not.
        if (_lastDirectionX != 0f && currentDirX != 0f && 
            Math.Sign(_lastDirectionX) != Math.Sign(currentDirX))
        {
            _counterStrafeDetected = true;
            // The detection stays valid for 0.1 s, after which it lapses.
            _counterStrafeTimer = COUNTER_STRAFE_WINDOW;
        }
        
        // Tick down counter-strafe window
        if (_counterStrafeTimer > 0f)
        {
            _counterStrafeTimer -= deltaTime;
            if (_counterStrafeTimer <= 0f)
            {
                _counterStrafeDetected = false;
            }
        }
        
        // The last non-zero direction is kept, so a reversal through a net-zero frame (both side
        // keys held) is still seen.
        if (currentDirX != 0f)
            _lastDirectionX = currentDirX;
        
        // Calculate velocity
        Velocity = direction * MoveSpeed;
        
        // Update UI position
        Vector2 newPosition = Position + Velocity * deltaTime;
        
        // Boundary correction (no teleport, just clamp)
        newPosition.X = Math.Clamp(newPosition.X, PLAYER_RADIUS, _screenWidth - PLAYER_RADIUS);
        newPosition.Y = Math.Clamp(newPosition.Y, PLAYER_RADIUS, _screenHeight - PLAYER_RADIUS);
        
        Position = newPosition;
        
        // Update state and accuracy
        UpdateAccuracyState(deltaTime, direction.LengthSquared() > 0f);
    }
    
    private void UpdateAccuracyState(float deltaTime, bool isMoving)
    {
        if (isMoving)
        {
            // Check for counter-strafe (direction reversal)
            if (_counterStrafeDetected && State == MovementState.Stopping)
            {
                State = MovementState.CounterStrafing;
                AccuracyMultiplier = 0.8f; // Partial accuracy during counter-strafe
            }
            else
            {
                State = MovementState.Moving;
                AccuracyMultiplier = 0.1f; // Very low accuracy while moving
                _stopTimer = 0f;
            }
        }
        else
        {
            // Transitioning from moving to stopped
            if (State == MovementState.Moving || State == MovementState.CounterStrafing)
            {
                State = MovementState.Stopping;
                // Each new stop restarts recovery from zero.
                _stopTimer = 0f;
            }
            
            // Accumulate stop time
            if (State == MovementState.Stopping)
            {
                _stopTimer += deltaTime;
                float recoveryProgress = Math.Clamp(_stopTimer / AccuracyRecoveryTime, 0f, 1f);
                // The multiplier rises linearly from 0.1 to 1 over AccuracyRecoveryTime; at 0.04 s
                // of 0.08 s it is 0.55.
                AccuracyMultiplier = 0.1f + 0.9f * recoveryProgress;
                
                if (_stopTimer >= AccuracyRecoveryTime)
                {
                    State = MovementState.Idle;
                    AccuracyMultiplier = 1f;
                }
            }
            else if (State == MovementState.Idle)
            {
                AccuracyMultiplier = 1f;
            }
        }
    }
    
    public void SetPosition(Vector2 pos)
    {
        Position = pos;
    }
    
    public bool IsMoving()
    {
        return State == MovementState.Moving;
    }
    
    public bool HasFullAccuracy()
    {
        // Only the settled Idle state counts as full accuracy, not a Stopping state that is still
        // recovering.
        return State == MovementState.Idle && AccuracyMultiplier >= 0.99f;
    }
    
    public string GetAccuracyText()
    {
        switch (State)
        {
            case MovementState.Idle: return "";
            case MovementState.Moving: return "MOVING";
            case MovementState.Stopping: return "STOPPING";
            case MovementState.CounterStrafing: return "COUNTER-STRAFE";
            default: return "";
        }
    }
    
    public Color GetAccuracyColor()
    {
        switch (State)
        {
            case MovementState.Idle: return new Color(100, 200, 100, 255);
            case MovementState.Moving: return new Color(255, 80, 80, 255);
            case MovementState.Stopping: return new Color(255, 200, 80, 255);
            case MovementState.CounterStrafing: return new Color(80, 200, 255, 255);
            default: return Color.White;
        }
    }
}
