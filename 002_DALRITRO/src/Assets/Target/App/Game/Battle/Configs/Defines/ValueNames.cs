/*
 * Defines integer keys for hero tuning values, each with an explicit number running without gaps
 * from 0 to 54. The keys fall into groups: base movement, health, mana and power with their regen,
 * max and growth; faction-dependent speed and regen bonus and punishment scales; the normal attack
 * and its projectile; power gained from hits and kills; and the trick, its own attack and its
 * projectile. The values are written out, so reordering lines keeps each member's number.
 */
namespace Assets.Target.App.Game.Battle.Configs.Defines
{    
	public enum ValueNames
	{
		hero_move_speed = 0,
		hero_hp_regen = 1,
		hero_hp_max = 2,
		hero_hp_grow = 3,
		hero_mana_regen = 4,
		hero_mana_max = 5,
		hero_power_init = 6,
		hero_power_regen = 7,
		hero_power_max = 8,
		hero_power_grow = 9,
		hero_sneak_speed_bonus_scale = 10,
		hero_faction_speed_bonus_scale = 11,
		hero_faction_speed_punishment_scale = 12,
		hero_faction_mana_regen_bonus_scale = 13,
		hero_faction_mana_regen_punishment_scale = 14,
		hero_faction_hp_regen_bonus_scale = 15,
		hero_faction_hp_regen_punishment_scale = 16,
		hero_faction_power_regen_bonus_scale = 17,
		hero_faction_power_regen_punishment_scale = 18,
		hero_power_regen_tile_factor_scale = 19,
		hero_attack_cooldown = 20,
		hero_attack_spell_time = 21,
		hero_attack_mana_cost = 22,
		hero_attack_projectile_speed = 23,
		hero_attack_projectile_range = 24,
		hero_attack_projectile_collier_radius = 25,
		hero_attack_projectile_think_interval = 26,
		hero_attack_projectile_paint_level = 27,
		hero_attack_speed_drop = 28,
		hero_attack_projectile_damage = 29,
		hero_attack_projectile_damage_grow = 30,
        hero_power_regen_by_attack_hurt = 31,
        hero_attack_power_regen_by_kill = 32,
		hero_power_regen_by_trick_hurt = 33,
		/// <summary>
		/// Trick settings start here, with hero_trick_attack_* describing an attack made during the
		/// trick, separate from the trick's own projectile.
		/// </summary>
		hero_trick_cooldown = 34,
		hero_trick_channel_time = 35,
		hero_trick_spell_time = 36,
        hero_trick_power_cost = 37,
		hero_trick_attack_cooldown = 38,
		hero_trick_attack_spelltime = 39,
		hero_trick_attack_manacost = 40,
		hero_trick_attack_projectile_speed = 41,
		hero_trick_attack_projectile_range = 42,
		hero_trick_attack_projectile_collier_radius = 43,
		hero_trick_attack_projectile_think_interval = 44,
		hero_trick_attack_projectile_paint_level = 45,
		hero_trick_attack_speed_drop = 46,
		hero_trick_attack_projectile_damage = 47,
		hero_trick_projectile_speed = 48,
		hero_trick_projectile_range = 49,
		hero_trick_projectile_collier_radius = 50,
		hero_trick_projectile_paint_level = 51,
		hero_trick_projectile_paint_size = 52,
		hero_trick_speed_drop = 53,
		hero_trick_projectile_damage = 54
	}
}
