/*
 * Runs a tracking session: one blue target moves at constant speed, bounces off the screen edges
 * and takes a new random heading every 1.5 s. Each Update counts down the shared session timer and
 * switches to Results at zero. Scoring comes from crosshair contact rather than clicks. Init must
 * run first; until then Update only ticks the timer and Draw shows nothing.
 */
using System.Numerics;
using Raylib_cs;
using AimTrainerPro.Core;
using AimTrainerPro.Entities;

namespace AimTrainerPro.Modes;

public class TrackingMode : IGameMode
{
    public string Name => "Tracking";
    
    private Target? _target;
    private Vector2 _velocity;
    private float _directionTimer;
    private const float DIRECTION_CHANGE_INTERVAL = 1.5f;
    private const float TARGET_SPEED = 300f;
    private const float TARGET_RADIUS = 50f;
    private Random _random = new();
    private int _screenWidth;
    private int _screenHeight;
    
    public void Init(Game game)
    {
        _screenWidth = game.ScreenWidth;
        _screenHeight = game.ScreenHeight;
        _target = new Target(
            new Vector2(_screenWidth / 2f, _screenHeight / 2f),
            TARGET_RADIUS
        );
        _target.Color = new Color(100, 150, 255, 255);
        PickRandomDirection();
    }
    
    private void PickRandomDirection()
    {
        // A uniform angle in [0, 2π) with a fixed magnitude gives any heading at exactly 300 px/s.
        float angle = _random.NextSingle() * MathF.PI * 2;
        _velocity = new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * TARGET_SPEED;
        _directionTimer = DIRECTION_CHANGE_INTERVAL;
    }
    
    public void Update(Game game, float deltaTime)
    {
        game.SessionTimer -= deltaTime;
        if (game.SessionTimer <= 0)
        {
            // Clamped to zero and returned immediately, so the target neither moves nor scores on
            // the final frame.
            game.SessionTimer = 0;
            game.SetState(GameState.Results);
            return;
        }
        
        if (_target == null) return;
        
        // Timer-based direction change
        _directionTimer -= deltaTime;
        if (_directionTimer <= 0)
        {
            PickRandomDirection();
        }
        
        // Move target
        _target.Position += _velocity * deltaTime;
        
        // Bounce off walls
        if (_target.Position.X < TARGET_RADIUS || _target.Position.X > _screenWidth - TARGET_RADIUS)
        {
            // Reversing the axis and clamping keeps the whole disc on screen and stops it flipping
            // again on the next frame.
            _velocity.X *= -1;
            _target.Position = new Vector2(
                Math.Clamp(_target.Position.X, TARGET_RADIUS, _screenWidth - TARGET_RADIUS),
                _target.Position.Y
            );
        }
        if (_target.Position.Y < TARGET_RADIUS || _target.Position.Y > _screenHeight - TARGET_RADIUS)
        {
            _velocity.Y *= -1;
            _target.Position = new Vector2(
                _target.Position.X,
                Math.Clamp(_target.Position.Y, TARGET_RADIUS, _screenHeight - TARGET_RADIUS)
            );
        }
        
        // Check if crosshair is on target (continuous tracking)
        Vector2 crosshair = game.GetCrosshairPosition();
        if (_target.CheckHit(crosshair))
        {
            game.Score += 1;
            game.ShotsHit++;
        }
        // Every frame counts as a shot and each frame on target as a hit, so GetAccuracy reports
        // the percentage of frames tracked.
        game.ShotsFired++;
    }
    
    public void Draw(Game game)
    {
        _target?.Draw();
    }
    
    public void OnClick(Game game)
    {
        // Tracking uses continuous crosshair-on-target, no click needed
    }
}
