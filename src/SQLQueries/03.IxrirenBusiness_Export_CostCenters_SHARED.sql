-- Shared by the export procedures; runs before each file's script. Batches end at the separator lines.
-- Export_Text trims a text and gives NULL for a blank one, so that an empty value stays empty.
DROP FUNCTION IF EXISTS Export_Text
GO
CREATE FUNCTION Export_Text(Value VARCHAR(255)) RETURNS VARCHAR(255)
RETURN NULLIF(TRIM(Value), '')
GO
