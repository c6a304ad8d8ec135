-- The cost centers of one company, in the columns that the "Centros de Custo" mappings name.
DROP PROCEDURE IF EXISTS Export_CostCenters
GO
CREATE PROCEDURE Export_CostCenters(IN Company VARCHAR(50))
BEGIN
    SELECT Export_Text(Code) AS Code, Export_Text(Description) AS Description, Budget, StartDate
    FROM CostCenters
    WHERE CompanyKey = Company
    ORDER BY Code;
END
GO
