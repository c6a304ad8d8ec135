-- The currencies of the subscription, the same for every company, in the columns that the
-- "Moedas" mappings name.
DROP PROCEDURE IF EXISTS Export_Currencies
GO
CREATE PROCEDURE Export_Currencies()
BEGIN
    SELECT Export_Text(Code) AS Code, Export_Text(Description) AS Description, Decimals
    FROM Currencies
    ORDER BY Code;
END
GO
